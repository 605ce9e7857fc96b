/*
 * A popup widget type that adds nothing to PopupWidget.
 */
namespace HeroUI.Widgets
{
	public class SwitchToNewUserPopupWidget : PopupWidget {}
}
