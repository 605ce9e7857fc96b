/*
 * Behaves like the new-user popup, but uses its own widget and the Identity_SwitchToExistingUser
 * localization keys for its default texts.
 */
using Alsanor.Services.Identity;
using Hero.Network;
using HeroUI.Widgets;

namespace HeroUI
{
	public class SwitchToExistingUserPopup : SwitchToNewUserPopup
	{
		public SwitchToExistingUserPopup(IUnityResourceInstantiator factory, System.Action onConfirmCallback, System.Action onCancelCallback, IPopupFactory popupFactory,
			IdentityConflict conflict, Server gameServer, string title = null, string message = null)
			: base(factory.GetInstance<SwitchToExistingUserPopupWidget>(), "Identity_SwitchToExistingUser", onConfirmCallback, onCancelCallback, popupFactory, conflict, title, message)
		{
		}
	}
}
