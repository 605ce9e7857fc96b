/*
 * Holds the game server connection, drives device registration and authentication against it, and
 * keeps the resulting credentials in IdentityPreferences. Init must be called first with the
 * Server, since the other members read GameServer; it also finds or creates a persistent
 * NetworkStatusMonitor and starts it on three channel timers. InitPopupSender then attaches the
 * NetworkPopupSender, which RegisterDevice and Authorize use for retry and error popups.
 * RegisterDevice loads saved credentials, registers and saves what the server returns. Authorize
 * stores the new SBS and session credentials, and HandleAuthException maps session errors to
 * re-authorization.
 */
using System;
using Alsanor.Lambda.Data;

namespace Hero.Network{
public class NetworkController
{
	public Server GameServer { get; private set; }
	public NetworkStatusMonitor StatusMonitor { get; private set; }
	public NetworkPopupSender PopupSender { get; private set; }

	public ThirdPartyChannelRequestTime ThirdPartyChannelRequestTime
	{
		get;
		private set;
	}

	public static bool EnableCompression {
		get { 
            // Always true; there is no setter to turn compression off.
            return true;
		}
	}

	public void Init(Server server)
	{
		GameServer = server;

		// Reuses a monitor already in the scene, or creates one on a new GameObject kept across
		// scene loads, so a repeated Init does not add a second monitor.
		StatusMonitor = UnityEngine.GameObject.FindObjectOfType<NetworkStatusMonitor> ();

		if (StatusMonitor == null)
		{
			var networkStatusMonitorParent = new UnityEngine.GameObject ();
			UnityEngine.GameObject.DontDestroyOnLoad (networkStatusMonitorParent);
			StatusMonitor = networkStatusMonitorParent.AddComponent<NetworkStatusMonitor> ();
		}

		// The third-party timer is kept in a property so the instance being monitored is reachable
		// from outside; the other two timers are created anew on each Init.
		ThirdPartyChannelRequestTime = new ThirdPartyChannelRequestTime();
		StatusMonitor.StartMonitoring (new System.Collections.Generic.List<IChannelRequestTime>
			{
				new UserStateChannelRequestTime(server),
				new UserSessionChannelRequestTime(server),
				ThirdPartyChannelRequestTime
			}, 300L
		);
	}

	public void InitPopupSender(HeroUI.Presenter.Objects.INetworkStatusPresenter networkStatusPresenter)
	{
		// Same find-or-create pattern as the status monitor; Init must run first because the
		// sender is given GameServer.
		PopupSender = UnityEngine.GameObject.FindObjectOfType<NetworkPopupSender> ();

		if (PopupSender == null) {
			var networkPopupSenderParent = new UnityEngine.GameObject ();
			UnityEngine.GameObject.DontDestroyOnLoad (networkPopupSenderParent);
			PopupSender = networkPopupSenderParent.AddComponent<NetworkPopupSender> ();
		}
		PopupSender.Init (GameServer, networkStatusPresenter);
	}
		

	private string getObfuscatedPassword()
	{
		return "<PREFERENCES_ENCRYPTION_KEY>";
	}

	private IHeroCredentials loadCredentials()
	{
		// Credentials are rebuilt only when a deviceKey entry exists; the password is read with
		// the extra key argument and the ids without it. Otherwise the result is null.
		if (IdentityPreferences.HasIdentity ("deviceKey", true))
		{
			var password = IdentityPreferences.GetIdentity ("deviceKey", getObfuscatedPassword() );
			var deviceId = IdentityPreferences.GetIdentity ("deviceId");
			var userId = IdentityPreferences.GetIdentity ("userId");

			return new CredentialsResponsePayload (deviceId, userId, password);
		}

		return null;
	}

	private void saveCredentials(IHeroCredentials cred)
	{
		DebugLog.Info ("Saving Device Credentials");
		// A null credential deletes all three entries; otherwise all three are overwritten, and
		// PlayerPrefs.Save then writes pending preference changes to disk.
		if (cred == null) {
			IdentityPreferences.DeleteIdentity ("deviceKey", true);
			IdentityPreferences.DeleteIdentity ("userId");
			IdentityPreferences.DeleteIdentity ("deviceId");
		} else {
			IdentityPreferences.SetIdentity ("deviceKey", cred.Password, getObfuscatedPassword());
			IdentityPreferences.SetIdentity ("userId", cred.UserId);
			IdentityPreferences.SetIdentity ("deviceId", cred.DeviceId);
		}

		UnityEngine.PlayerPrefs.Save ();
	}

	public IHeroCredentials SbsCredentials()
	{
		return GameServer.SbsCred;
	}

	/// <summary>
	/// Null until authorization has stored session credentials, which is exactly what IsAuthorized
	/// tests.
	/// </summary>
	public IHeroCredentials SessionCredentials()
	{
		return GameServer.SessionCred;
	}

	public void RegisterDevice(Action onFinished)
	{
		IHeroCredentials credential = loadCredentials ();
		String guestId = null;
		// guestId is read separately, so a stored user id is sent even when no deviceKey exists
		// and credential is null.
		if (IdentityPreferences.HasIdentity ("userId"))
		{
			guestId = IdentityPreferences.GetIdentity ("userId");
		}

		string tempDeviceId = GameFlowManager.GetDeviceId ();

		DebugLog.Info("Registering Device");

		GameServer.RegisterDevice(delegate(IHeroCredentials cred, Exception ex)
			{
				// On success the credentials are saved before a second RegisterDevice call that
				// passes them back; onFinished runs without waiting for that call's callback.
				if (cred != null) {
					saveCredentials (cred);

					GameServer.RegisterDevice (delegate {
					}, cred);

					onFinished ();
				} else {
					// A GatewayException swaps in backend-unavailable texts; other failures keep
					// the default popup texts.
					var titleOverride = (ex is GatewayException)? "Network_Popup_Backend_Unavailable_Title" : null;
					var textOverride = (ex is GatewayException)? "Network_Popup_Backend_Unavailable_Message" : null;

					// Retrying restarts RegisterDevice from the top, so stored credentials are
					// reloaded on each attempt and onFinished fires only after a success.
					PopupSender.ShowRetryPopup(true, null, () =>
						{
							RegisterDevice(onFinished);
							return;
						}, titleOverride, textOverride, null, false);

					// do not proceed with loading
					return;
				
				}
			}, credential, guestId, tempDeviceId);
	}

	public void UpdateUserId(string userId){
		var sessionCred = SessionCredentials ();
		var sbsCred = SbsCredentials ();

		// Keeps the device id and password of both credentials and replaces only the user id; for
		// example (dev A, user 1, pw X) becomes (dev A, newId, pw X). Both must already exist, or
		// the DeviceId access throws. Only the SBS credentials are written to preferences.
		sessionCred = new CredentialsResponsePayload (sessionCred.DeviceId, userId, sessionCred.Password);
		sbsCred = new CredentialsResponsePayload (sbsCred.DeviceId, userId, sbsCred.Password);

		GameServer.UpdateCredentials (sessionCred, sbsCred);

		saveCredentials(sbsCred);

	}

	public void Authorize(Action onFinished)
	{
		GameServer.Authenticate (delegate(AuthenticateResult result)
			{
				// SuccessUserIdChanged is handled like Success: authentication continues, the
				// server receives the new SBS and session credentials, and the SBS ones are saved
				// before onFinished.
				if (result.Result == AuthenticateResultType.Success
				    || result.Result == AuthenticateResultType.SuccessUserIdChanged) {
		
					result.Continue ();
		
					GameServer.UpdateCredentials (result.NewSbsCredentials, result.SessionCredentials);
		
					saveCredentials (result.NewSbsCredentials);
		
		
					onFinished ();
				}else
				{
					DebugLog.Info("Got An Exception while Authorizing:  {0}", result.AuthException);
					// Any failure other than an unknown exception is treated as bad credentials:
					// the popup's button opens a Helpshift conversation instead of retrying, and
					// onFinished is not called.
					if (result.Result != AuthenticateResultType.FailedUnknownException) {


						var title = "Auth_Popup_Invalid_Credentials_Title";
						var text = "Auth_Popup_Invalid_Credentials_Message";
						var button = "Auth_Popup_Invalid_Credentials_Button";

						PopupSender.ShowRetryPopup(true, null, () =>
							{

								var helpshift = Helpshift.HelpshiftSdk.getInstance ();
								helpshift.showConversation ();

							}, title, text, button, true);

					}
					else if(result.Result == AuthenticateResultType.FailedUnknownException)
					{



						//Normal Retry popup
						string titleOverride = null; //Null Means normal default.
						string textOverride = null;

						// A backend exception's response body is only logged; the popup keeps its
						// default texts unless the exception is a GatewayException.
						if(result.AuthException is BackendException)
						{
							BackendException be = result.AuthException as BackendException; 
							DebugLog.Warning("Got backend exception: {0}", be.ResponseBody);
						}

						if(result.AuthException is GatewayException){
							titleOverride = "Network_Popup_Backend_Unavailable_Title";
							textOverride = "Network_Popup_Backend_Unavailable_Message";
						}



					    // The retry resumes the same authentication through result.Continue rather
					    // than starting a new Authorize.
					    PopupSender.ShowRetryPopup(true, null, () =>
						    {
						    result.Continue ();
						    return;
						}, titleOverride, textOverride, null, true);

					}
				}


			}, GameFlowManager.GetDeviceId());
	}

    public void HandleAuthException(System.Exception e, Action onSuccess)
    {

        // The "N" format gives 32 hex digits without hyphens; the id ties the analytics warning to
        // the client exception report.
        String eUUID = System.Guid.NewGuid().ToString("N");
        System.Collections.Generic.Dictionary<string, object> eData = new System.Collections.Generic.Dictionary<string, object>();
        eData["exUUID"] = eUUID;
        eData["exceptionMessage"] = e.ToString();
        DebugLog.Info("{0}:{1}", e, e.StackTrace);
        // No-session and invalid-session errors take the same path: a popup whose button
        // re-authorizes and then reloads the world map, without calling onSuccess. Exception types
        // other than the three handled here are only written to the debug log.
        if (e is NoSessionException)
        {

            GameFlowManager._NetworkPopupSender.ShowRetryPopup(true, null, () =>
            {

                Authorize(() =>
                {
                    DebugLog.AddBreadcrumb("NoSession: Reloading Worldmap");
                    GameFlowManager._Instance.ReloadWorldMap();
                });

                return;
            }, "Session_Reload_Title", "Session_Reload_Message", "Session_Reload_Login", false);

            Alsanor.Services.ErrorAnalytics.Log.Warning(e, "NoSessionException", eData);
            ExceptionsHandler.ReportClientException(eUUID, e.StackTrace + ". Message=NoSessionException:" + e.ToString());

        }
        else if (e is InvalidSessionException)
        {

            GameFlowManager._NetworkPopupSender.ShowRetryPopup(true, null, () =>
            {

                Authorize(() =>
                {
                    DebugLog.AddBreadcrumb("InvalidSession: Reloading Worldmap");
                    GameFlowManager._Instance.ReloadWorldMap();
                });

                return;
            }, "Session_Reload_Title", "Session_Reload_Message", "Session_Reload_Login", false);

            Alsanor.Services.ErrorAnalytics.Log.Warning(e, "InvalidSessionException", eData);
            ExceptionsHandler.ReportClientException(eUUID, e.StackTrace + ". Message=InvalidSessionException:" + e.ToString());

        }
        else if (e is ExpiredSessionException)
        {
            // An expired session is renewed without a popup, and the interrupted action resumes
            // through onSuccess; only a breadcrumb is logged.
            Authorize(() =>
            {

                onSuccess();
                return;
            });

            Alsanor.Services.ErrorAnalytics.Log.InfoBreadcrumb("ExpiredSessionException" + e.ToString() + ":" + eUUID);

        }
    }

	public bool IsAuthorized {
		get {
			return GameServer.SessionCred != null;
		}
	}

    public void UnAuthorize()
    {
        // Only delegates to GameServer; IsAuthorized reflects the result through SessionCred.
        GameServer.UnAuthorize();
    }
}
}
