/*
 * An empty PopupWidget subclass that gives the not-enough-regiments popup its own widget type to
 * instantiate.
 */
namespace HeroUI.Widgets {
    public class NotEnoughRegimentsPopupWidget : PopupWidget {
    }
}
