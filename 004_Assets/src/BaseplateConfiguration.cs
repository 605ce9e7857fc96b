/*
 * Holds a player index and a scale vector as public fields on a Unity component.
 */
using UnityEngine;

public class BaseplateConfiguration : MonoBehaviour
{
    public int playerIndex;

    public Vector3 scale;
}
