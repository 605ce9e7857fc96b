// Stands in for NGUI's UIImageButton: a button that shows its state by the sprite it shows.
using UnityEngine;

public class UIImageButton : MonoBehaviour
{
}
