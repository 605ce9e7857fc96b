/*
 * A tooltip exposes only Hide, and ITooltipPool requires this interface on every type it creates.
 */
namespace HeroUI.Tooltips
{

	public interface ITooltip
	{

		void Hide();
	}
}
