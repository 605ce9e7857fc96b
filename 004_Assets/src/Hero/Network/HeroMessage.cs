/*
 * Supplies the default request settings: POST, no SBS or session auth, no state diff, and an
 * endpoint built from the user id and the concrete class name. Subclasses override only what
 * differs.
 */
using System;
using System.Text;

namespace Hero.Network
{
	public abstract class HeroMessage : IHeroMessage
	{
		protected string _userId = null;

		public HeroMessage ( string userId)
		{
			_userId = userId;
		}
		#region IHeroMessage

		public virtual string Endpoint {
			get {
				// GetType returns the runtime subclass, so for UnlockExpeditionRegimentSlot with
				// user "u1" the endpoint is "api/user/u1/unlock_expedition_regiment_slot".
				return string.Format ("api/user/{0}/{1}", _userId, PascalToUnderscoreCase (GetType ().Name));
			}
		}

		public virtual string Method {
			get {
				return "POST";
			}
		}

		public virtual bool AddSbsAuth {
			get {
				return false;
			}
		}
		
		public virtual bool AddSessionAuth{
			get{
				return false;
			}
		}

		public virtual bool RequestStateDiff{
			get{
				return false;
			}
		}

		public abstract object Payload {
			get;
		}

		#endregion

		#region Helpers

		/// <summary>
		/// Every capital after the first character gets an underscore before it, so consecutive
		/// capitals split apart: "WWWTest" becomes "w_w_w_test".
		/// </summary>
		private string PascalToUnderscoreCase (string name)
		{
			char[] chars = name.ToCharArray ();

			int i = 0;
			StringBuilder delimited = new StringBuilder ();

			foreach (char c in chars) {
				if (i > 0 && Char.IsUpper (c)) {
					delimited.Append ("_");
				}
				delimited.Append (Char.ToLower (c));
				i += 1;
			}

			return delimited.ToString ();
		}

		#endregion
	}
}
