// Stands in for NGUI's UISprite: a widget showing the sprite of an atlas named by its sprite name.
public class UISprite : UIBasicSprite
{
	public string spriteName;
	public UIAtlas atlas;
}
