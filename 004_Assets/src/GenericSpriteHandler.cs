using UnityEngine;

// Shows a reward as one sprite of the reward atlas.
public class GenericSpriteHandler : MonoBehaviour
{
    public UISprite _GenericItemIcon;

    public void SetSprite(string spriteName)
    {
        // The name is looked up in the atlas already set on _GenericItemIcon.
        _GenericItemIcon.spriteName = spriteName;
    }
}
