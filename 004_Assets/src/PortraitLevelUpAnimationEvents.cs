/*
 * MonoBehaviour with no members; it only provides a component type to attach.
 */
using UnityEngine;

public class PortraitLevelUpAnimationEvents : MonoBehaviour
{
}
