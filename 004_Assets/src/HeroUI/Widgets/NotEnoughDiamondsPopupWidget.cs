/*
 * PopupWidget subtype with no additions, used by NotEnoughDiamondsPopup.
 */
namespace HeroUI.Widgets
{
	public class NotEnoughDiamondsPopupWidget : PopupWidget {}
}
