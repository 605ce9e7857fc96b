/*
 * A two-button popup for an identity conflict. Confirming continues with the conflict's new
 * passport and then runs the confirm callback if there is one. Title and message default to
 * localized strings under the prefix, e.g. Identity_SwitchToNewUser_Title, while the button texts
 * always come from the prefix. The protected constructor lets subclasses supply another widget and
 * prefix.
 */
using Alsanor.Services.Identity;
using HeroUI.Widgets;

namespace HeroUI
{
	public class SwitchToNewUserPopup : GenericTwoButtonPopup
	{
		public SwitchToNewUserPopup(IUnityResourceInstantiator factory, System.Action onConfirmCallback, System.Action onCancelCallback, IPopupFactory popupFactory,
			IdentityConflict conflict, string title = null, string message = null)
			: this(factory.GetInstance<SwitchToNewUserPopupWidget>(), "Identity_SwitchToNewUser", onConfirmCallback, onCancelCallback, popupFactory, conflict, title, message)
		{
		}

		protected SwitchToNewUserPopup(PopupWidget popup, string localizationPrefix, System.Action onConfirmCallback, System.Action onCancelCallback, IPopupFactory popupFactory,
			IdentityConflict conflict, string title, string message)
			: base(popup,
				delegate()
				{
					// take over the passport that caused the conflict
					conflict.ContinueWith(conflict.NewPassport);
					if (onConfirmCallback != null)
						onConfirmCallback();
				},
				onCancelCallback, popupFactory,
				title ?? LocalizationManager.GetLocalizedString(localizationPrefix + "_Title"),
				message ?? LocalizationManager.GetLocalizedString(localizationPrefix + "_Message"),
				LocalizationManager.GetLocalizedString(localizationPrefix + "_Confirm"),
				LocalizationManager.GetLocalizedString(localizationPrefix + "_Cancel"))
		{
		}
	}
}
