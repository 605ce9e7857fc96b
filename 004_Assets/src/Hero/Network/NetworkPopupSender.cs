/*
 * Send raises a pending count, starts a coroutine that shows the bad connection popup if no answer
 * comes within the timeout, and forwards the message to the server. Either answer lowers the
 * count, and the popup hides once nothing is pending. A failure goes first to the caller's
 * onError, then to re-authentication for session errors, and otherwise to the retry popup. Each of
 * these paths can resend through a closure over Send. SendWithDiff wraps Send to apply the
 * returned diff to the user state.
 */
using System;
using System.Collections;
using Hero.Models;
using HeroUI;
using HeroUI.Presenter.Objects;
using HeroUI.Widgets;
using UnityEngine;

namespace Hero.Network {
	/// <summary>
	/// Sends the game's requests through the game server and keeps the user informed: a "bad connection" popup
	/// while a request takes longer than its timeout, and a retry popup when it fails and the caller did not
	/// handle the failure. Session errors go to the network controller, which authenticates again and resends.
	/// </summary>
	public class NetworkPopupSender : MonoBehaviour {
		/// <summary>
		/// Five seconds, since the coroutine divides the timeout by 1000 before waiting.
		/// </summary>
		private const long DEFAULT_SPINNER_MILLISECONDS = 5000L;

		private Server _server;
		private INetworkStatusPresenter _networkStatus;
		private IUnityResourceInstantiator _instantiator;
		private UIRoot _uiRoot;
		private BadConnectionPopupWidget _badConnectionPopup;
		private RetryConnectionPopupWidget _retryPopup;
		private Action _retryAction;
		/// <summary>
		/// Counts requests sent but not yet answered. The bad connection popup stays up while this
		/// is above zero.
		/// </summary>
		private int _pendingRequests;

		public void Init (Server server, INetworkStatusPresenter networkStatusPresenter) {
			_server = server;
			_networkStatus = networkStatusPresenter;
			_instantiator = new NotPoolingUiInstantiator(null);
		}

		public void Send<T> (IHeroMessage message, Action<T> onSuccess, BadConnectionInfo badConnectionInfo = null, Func<Exception, bool> onError = null) where T : new() {
			var connectionInfo = badConnectionInfo ?? new BadConnectionInfo();
			// The flag is captured by both server callbacks and by the coroutine's check, so a
			// popup that falls due after the answer arrived is never shown.
			bool answered = false;
			_pendingRequests++;
			if (connectionInfo.ShowPopup) {
				StartCoroutine(ShowBadConnectionPopupAfter(connectionInfo, () => answered));
			}

			_server.SendAsync<T>(message, result => {
				answered = true;
				OnAnswered();
				if (onSuccess != null) {
					onSuccess(result);
				}
			}, exception => {
				answered = true;
				OnAnswered();
				// The resend closure passes the original badConnectionInfo, possibly null, so a
				// retried request is counted and timed like a fresh one.
				OnFailed(exception, onError, () => Send(message, onSuccess, badConnectionInfo, onError));
			});
		}

		public void SendWithDiff (IHeroMessage message, GameModel gameModel, Action onSuccess, long milliseconds = DEFAULT_SPINNER_MILLISECONDS, Func<Exception, bool> onError = null) {
			Send<ParsedUserStateDiff>(message, diff => {
				diff.applyToUserState(gameModel.User.ParsedUserSession.user, gameModel);
				if (onSuccess != null) {
					onSuccess();
				}
			}, new BadConnectionInfo().SetTimeout(milliseconds), onError);
		}

		public void ShowRetryPopup (bool isNetworkError, string exceptionUUID, Action onRetry, string titleOverride = null, string textOverride = null, string buttonOverride = null, bool reportException = false) {
			HideRetryPopup();
			_retryAction = onRetry;

			string title = titleOverride ?? (isNetworkError ? "Network_Popup_Operation_Failed_Title" : "Exception_Popup_Title");
			string text = textOverride ?? (isNetworkError ? "Network_Popup_Operation_Failed_Message" : "Exception_Popup_Description");
			// The offline texts replace the defaults only for network errors that have no
			// caller-given texts, and only while the status presenter reports Offline.
			if (isNetworkError && titleOverride == null && textOverride == null && _networkStatus != null && _networkStatus.Status == NetworkStatus.Offline) {
				title = "Network_Popup_Offline_Title";
				text = "Network_Popup_Offline_Message";
			}
			string button = buttonOverride != null ? LocalizationManager.GetLocalizedString(buttonOverride) : LocalizationManager.GetLocalizedString("NetOp_Failed_Retry", "Retry");

			// A fresh id is made and reported only when reporting is asked for and no id was
			// passed in. The popup can then show that id.
			if (reportException && exceptionUUID == null) {
				exceptionUUID = Guid.NewGuid().ToString("N");
				ExceptionsHandler.ReportClientException(exceptionUUID, title + ": " + text);
			}

			_retryPopup = _instantiator.GetInstance<RetryConnectionPopupWidget>(GetUIRoot().transform);
			NGUITools.SetLayer(_retryPopup.gameObject, GetUIRoot().gameObject.layer);
			_retryPopup.Show(LocalizationManager.GetLocalizedString(title), LocalizationManager.GetLocalizedString(text), string.Empty, null, button, () => {
				HideRetryPopup();
				if (onRetry != null) {
					onRetry();
				}
			});
			if (!string.IsNullOrEmpty(exceptionUUID)) {
				_retryPopup.SetUUIDs(GameFlowManager.GetDeviceId(), exceptionUUID);
			}
		}

		public void ShowBadConnectionPopup (string title) {
			if (_badConnectionPopup != null) {
				return;
			}

			_badConnectionPopup = _instantiator.GetInstance<BadConnectionPopupWidget>(GetUIRoot().transform);
			NGUITools.SetLayer(_badConnectionPopup.gameObject, GetUIRoot().gameObject.layer);
			_badConnectionPopup.Show(title, LocalizationManager.GetLocalizedString("Network_Popup_BadConnection_Message"), string.Empty, null, string.Empty, null);
		}

		public void HideBadConnectionPopup () {
			if (_badConnectionPopup == null) {
				return;
			}

			_badConnectionPopup.Hide();
			_badConnectionPopup = null;
		}

		private IEnumerator ShowBadConnectionPopupAfter (BadConnectionInfo connectionInfo, Func<bool> answered) {
			// The timeout is in milliseconds, so a value of 5000 waits 5 seconds.
			yield return new WaitForSeconds(connectionInfo.Timeout / 1000f);
			if (!answered()) {
				string title = string.IsNullOrEmpty(connectionInfo.LocalizedText) ? LocalizationManager.GetLocalizedString("Network_Popup_BadConnection_Title") : connectionInfo.LocalizedText;
				ShowBadConnectionPopup(title);
			}
		}

		private void OnAnswered () {
			_pendingRequests--;
			// The count is clamped at zero, so an extra answer cannot drive it negative and stop
			// the popup from hiding on a later answer.
			if (_pendingRequests <= 0) {
				_pendingRequests = 0;
				HideBadConnectionPopup();
			}
		}

		private void OnFailed (Exception exception, Func<Exception, bool> onError, Action resend) {
			DebugLog.Warning("Request failed: {0}", exception);
			// When a caller's onError returns true, it takes over the failure, and neither
			// re-authentication nor the retry popup happens.
			if (onError != null && onError(exception)) {
				return;
			}

			if (exception is NoSessionException || exception is InvalidSessionException) {
				// The network controller receives the resend action, so the request goes out again
				// once the session is restored.
				GameFlowManager._NetworkController.HandleAuthException(exception, resend);
				return;
			}

			// Any retry action of a popup already open is combined with this resend, so one Retry
			// press resends every failed request. The combined delegate is built before
			// ShowRetryPopup hides the old popup and clears _retryAction.
			ShowRetryPopup(true, null, _retryAction + resend);
		}

		private UIRoot GetUIRoot () {
			if (_uiRoot == null) {
				// The UI root is built once, on first use, and kept for all later popups.
				GameObject prefab = ResourcesManager.Instance.Load(LoadingConstants.UIROOT2D_NETWORK_POPUP) as GameObject;
				GameObject root = GameObject.Instantiate(prefab);
				_uiRoot = root.GetComponent<UIRoot>();
			}
			return _uiRoot;
		}

		private void HideRetryPopup () {
			if (_retryPopup == null) {
				return;
			}

			_retryPopup.Hide();
			_retryPopup = null;
			// Clearing the action ends the chain, so a later failure starts a new list of resends.
			_retryAction = null;
		}
	}
}
