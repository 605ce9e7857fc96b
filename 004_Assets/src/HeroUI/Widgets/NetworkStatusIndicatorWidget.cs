/*
 * Listens to a network status presenter and shows two popups on their own network-popup UI root.
 * When the connecting popup's callback fires, it opens the retry popup. The retry button closes
 * both popups and opens a fresh connecting popup. Any status other than Offline closes both. Init
 * registers the observer and Dispose unregisters it.
 */
using System.Collections.Generic;
using HeroUI.Presenter.Objects;
using UnityEngine;
using HeroUI.Widgets;
using Hero.Network;

// Watches the Offline / Online status and shows a connecting popup to the user when we are Offline,
// followed by a popup asking if the user wants to retry.
namespace HeroUI.Widgets
{
	public class NetworkStatusIndicatorWidget : UIWidget<NetworkStatusIndicatorWidget>, INetworkStatusObserver
	{
		private INetworkStatusPresenter networkStatus;
		private RetryConnectionPopupWidget retryWidget;
		private BadConnectionPopupWidget connectingWidget;
		private IUnityResourceInstantiator instantiator;
		private UIRoot uiRoot;

		/// <summary>
		/// The instantiator is created here without pooling. Hook also applies the current status
		/// at once, so a widget created while offline shows the popup immediately.
		/// </summary>
		public void Init(INetworkStatusPresenter status)
		{
			networkStatus = status;
			instantiator = new NotPoolingUiInstantiator(null);
			Hook();
		}

		private void Hook()
		{
			if (networkStatus != null)
			{
				networkStatus.RegisterObserver(this);
				OnNetworkStatusChanged(networkStatus.Status);
			}
		}

		private void Unhook()
		{
			if (networkStatus != null)
			{
				networkStatus.UnregisterObserver(this);
			}
		}

		/// <summary>
		/// Acts on Offline only while no connecting popup exists, so repeated Offline notifications
		/// neither stack popups nor send more tracking events.
		/// </summary>
		public void OnNetworkStatusChanged(NetworkStatus newStatus)
		{
			if (newStatus == NetworkStatus.Offline)
			{
				if (connectingWidget == null)
				{
					ShowConnectingPopup ();
					Alsanor.Tracking.Tracking.Track ("event",
						new Dictionary<string, object> {
							{"stype1", "net_offline"},
							{"stype2", "con_popup"}
						});
				}
			}
			else
			{
				HideConnectingPopup();
				HideRetryPopup();
			}
		}

		public override void Dispose ()
		{
			Unhook ();
			base.Dispose ();

		}

		/// <summary>
		/// Does nothing while a retry popup is already shown.
		/// </summary>
		protected void ShowRetryPopup()
		{
			if (retryWidget == null)
			{
				retryWidget = instantiator.GetInstance<RetryConnectionPopupWidget>(getUIRoot().transform);
				NGUITools.SetLayer(retryWidget.gameObject, getUIRoot().gameObject.layer);

				string title = LocalizationManager.GetLocalizedString("Network_Popup_Operation_Failed_Title");
				string message =LocalizationManager.GetLocalizedString("Network_Popup_Operation_Failed_Message");
				string fbRetryLabel = LocalizationManager.GetLocalizedString("NetOp_Failed_Retry", "Retry");

				// The default texts describe a failed operation; they are replaced by the offline
				// texts, and a tracking event is sent, only if the status is still Offline when
				// the popup opens.
				if (networkStatus.Status == NetworkStatus.Offline)
				{
					title = LocalizationManager.GetLocalizedString("Network_Popup_Offline_Title");
					message = LocalizationManager.GetLocalizedString("Network_Popup_Offline_Message");

					Alsanor.Tracking.Tracking.Track ("event", new Dictionary<string, object> {
						{ "stype1", "net_offline" },
						{ "stype2", "con_retrypopup" }
					});
				}

				retryWidget.Show(title, message, string.Empty, null, fbRetryLabel, () =>
				{
					HideRetryPopup();
					HideConnectingPopup();
					ShowConnectingPopup();
				});
			}
		}

		/// <summary>
		/// Instantiates the root prefab lazily on the first call and caches it. Both popups are
		/// parented to it and moved to its layer.
		/// </summary>
		protected UIRoot getUIRoot()
		{
			if (uiRoot == null)
			{
				GameObject go= ResourcesManager.Instance.Load(LoadingConstants.UIROOT2D_NETWORK_POPUP) as GameObject;
				GameObject go2= GameObject.Instantiate(go) as GameObject;
				uiRoot = go2.GetComponent<UIRoot> ();
			}
			return uiRoot;
		}

		/// <summary>
		/// The field is cleared so that the next Show call builds a new instance.
		/// </summary>
		protected void HideRetryPopup()
		{
			if (retryWidget == null)
			{
				return;
			}

			retryWidget.Hide();
			retryWidget = null;
		}

		protected void ShowConnectingPopup()
		{
			if (connectingWidget == null) {
				
				connectingWidget = instantiator.GetInstance<BadConnectionPopupWidget> (getUIRoot ().transform);
				NGUITools.SetLayer (connectingWidget.gameObject, getUIRoot().gameObject.layer);

				string title = LocalizationManager.GetLocalizedString ("Network_Popup_BadConnection_Title");
				string message = LocalizationManager.GetLocalizedString ("Network_Popup_BadConnection_Message");

				// The final callback opens the retry popup; the connecting widget decides when it
				// fires.
				connectingWidget.Show (title, message, string.Empty, null,
					string.Empty, null, 15,()=>{
						ShowRetryPopup ();
					});

			}
		}

		protected void HideConnectingPopup()
		{
			if (connectingWidget == null)
			{
				return;
			}

			connectingWidget.Hide();
			connectingWidget = null;
		}
	}
}
