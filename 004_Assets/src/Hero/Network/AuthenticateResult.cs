/*
 * Holds the outcome of authentication. CredentialsResponsePayload is a plain record of device id,
 * user id and secret, exposed through IHeroCredentials. AuthenticateResult bundles the result
 * type, the old and new SBS credentials, the session credentials, any exception and an optional
 * continuation. The continuation runs only when a consumer calls Continue, so whoever builds the
 * result decides what happens next.
 */
using System;
using Alsanor.LitJSON;

namespace Hero.Network
{
	public class CredentialsResponsePayload : IHeroCredentials
	{
		#region Backend response on checkAuth via sbs securred session request to backend URL

		public string deviceId = string.Empty;
		public string userId = string.Empty;
		public string secret = string.Empty;

        public CredentialsResponsePayload()
        {
        }

		public CredentialsResponsePayload (string deviceId, string userId, string password)
		{
			this.deviceId = deviceId;
			this.userId = userId;
			this.secret = password;
		}

		public string DeviceId {
			get { return deviceId; }
		}

		public string Password {
			get { return secret; }
		}

		public string UserId {
			get { return userId; }
		}
		#endregion

		public override string ToString ()
		{
			// Password is written as "***" when it is non-empty and as empty text otherwise, so
			// the secret never appears in the returned text.
			return string.Format ("[CredentialsResponsePayload: DeviceId={0}, Password={1}, UserId={2}]", DeviceId, string.IsNullOrEmpty (Password) ? string.Empty : "***", UserId);
		}
	}

	public class AuthenticateResult
	{
		private Action continueAction;

		public AuthenticateResult (AuthenticateResultType result, IHeroCredentials oldSBSCredentials, IHeroCredentials newSBSCredentials, IHeroCredentials SessionCredentials, Exception AuthException, Action continueAction)
		{
			OldSbsCredentials = oldSBSCredentials;
			NewSbsCredentials = newSBSCredentials;
			this.SessionCredentials = SessionCredentials;
			this.AuthException = AuthException;
			Result = result;
			this.continueAction = continueAction;
		}

		public IHeroCredentials OldSbsCredentials {
			get;
			private set;
		}

		public IHeroCredentials NewSbsCredentials {
			get;
			private set;
		}

		public IHeroCredentials SessionCredentials {
			get;
			private set;
		}

		public AuthenticateResultType Result {
			get;
			private set;
		}

		public Exception AuthException {
			get;
			private set;
		}

		public void Continue ()
		{
			// A null action makes Continue do nothing. Each call runs the action again, and
			// nothing guards against repeated calls.
			if (continueAction != null) {
				continueAction ();
			}
		}
	}
}
