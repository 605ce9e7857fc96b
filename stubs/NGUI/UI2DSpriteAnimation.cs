// Stands in for NGUI's UI2DSpriteAnimation: plays a sprite animation, once or in a loop.
using UnityEngine;

public class UI2DSpriteAnimation : MonoBehaviour
{
	public bool loop = true;
}
