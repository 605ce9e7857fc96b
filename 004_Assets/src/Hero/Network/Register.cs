/*
 * Builds the POST to api/user/register, which carries neither SBS nor session auth, and implements
 * the message interface directly. userId and alsanorDeviceId go into the payload only when they
 * are non-null, so a call without arguments sends an empty dictionary.
 */
using System.Collections.Generic;
using Alsanor.LitJSON;

namespace Hero.Network
{
	public class Register : IHeroMessage
	{
		public Register (string userId = null, string alsanorDeviceId = null)
		{
			_payload = new Dictionary<string, string> ();
			if (userId != null) {
				_payload ["userId"] = userId;
			}
			if (alsanorDeviceId != null) {
				_payload ["alsanorDeviceId"] = alsanorDeviceId;
			}
		}

		#region IHeroMessage

		public string Endpoint {
			get {
				return "api/user/register";
			}
		}

		public bool AddSbsAuth {
			get {
				return false;
			}
		}

		public bool AddSessionAuth {
			get {
				return false;
			}
		}
		#endregion
		public bool RequestStateDiff {
			get {
				return false;
			}
		}

		public string Method {
			get { return "POST"; }
		}

		private Dictionary<string, string> _payload;

        public object Payload
        {
			get {return _payload;}
		}
	}
}
