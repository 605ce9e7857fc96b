// Stands in for NGUI's UIAtlas: the material whose texture holds the sprites that UISprites name.
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
	public Material spriteMaterial;

	// Tells the sprites drawn from this atlas that it changed; nothing is drawn here, so nothing to redo.
	public void MarkAsChanged()
	{
	}
}
