/// <summary>
/// Collapses or expands a portrait bar on each call: a tween plays forward or in reverse, and the
/// arrow sprite is flipped to match.
/// </summary>
public class CollapsePortraitBar : UnityEngine.MonoBehaviour
{
	public UITweener Tween;
	public UISprite Arrow;
	bool isCollapsed = false;

	public void ToggleVisibility()
	{
		if (isCollapsed)
		{
			Tween.PlayReverse();
			Arrow.flip = UIBasicSprite.Flip.Vertically;
		}
		else
		{
			Tween.PlayForward();
			Arrow.flip = UIBasicSprite.Flip.Nothing;
		}

		isCollapsed = !isCollapsed;
	}
}
