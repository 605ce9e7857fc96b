// Stands in for NGUI's UILabel: a widget that shows a text.
public class UILabel : UIWidget
{
	public enum Effect
	{
		None,
		Shadow,
		Outline,
		Outline8,
	}

	public string text = "";
	public Effect effectStyle = Effect.None;
}
