/*
 * Describes a GET to user/check_authentication that is signed with SBS device credentials instead
 * of a session; it replaces the default per-user endpoint and sends an empty dictionary payload.
 */
namespace Hero.Network
{
	public class Authenticate : DictionaryHeroMessage
	{
		public Authenticate (string userId, string alsanorDeviceId = null) : base (userId)
		{
		}

	    #region IHeroMessage
		public override bool AddSessionAuth {
			get {
				return false;
			}
		}

		public override bool AddSbsAuth {
			get {
				return true;
			}
		}

		public override string Endpoint {
			get {
				return "user/check_authentication";
			}
		}

		public override string Method {
			get {
				return "GET";
			}
		}
	    #endregion
	}
}
