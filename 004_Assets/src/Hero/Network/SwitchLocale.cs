/*
 * Posts a session-signed switch_locale request with the language code under "locale", with
 * RequestStateDiff set.
 */
using UnityEngine;

using Alsanor.Lambda;

namespace Hero.Network
{
	public class SwitchLocale : DictionaryHeroMessage
	{
		public SwitchLocale (string userId, string languageCode): base (userId)
		{
		    AddParameter ("locale", languageCode);
		}

		#region IHeroMessage
		public override bool AddSessionAuth {
			get {
				return true;
			}
		}

		public override bool RequestStateDiff {
			get {
				return true;
			}
		}

	    #endregion
	}
}
