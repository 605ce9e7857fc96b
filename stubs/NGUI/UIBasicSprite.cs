// Stands in for NGUI's UIBasicSprite: the base of widgets that show an image.
public abstract class UIBasicSprite : UIWidget
{
	public enum Flip
	{
		Nothing,
		Horizontally,
		Vertically,
		Both,
	}

	public Flip flip = Flip.Nothing;
}
