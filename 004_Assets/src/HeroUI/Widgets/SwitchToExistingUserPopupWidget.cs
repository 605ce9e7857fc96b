/*
 * A popup widget type with no members beyond its base.
 */
namespace HeroUI.Widgets
{
	public class SwitchToExistingUserPopupWidget : PopupWidget {}
}
