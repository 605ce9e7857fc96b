/*
 * Posts a session-signed start_expedition request with RequestStateDiff set. Its payload is an
 * ExpeditionArgs object rather than the dictionary the base class creates.
 */
using Alsanor.Lambda;
using Alsanor.LitJSON;
using System.Collections.Generic;

namespace Hero.Network
{
	public class StartExpedition : DictionaryHeroMessage
	{
		public StartExpedition (string userId, string exId, List<string> regimentIds):
		    base (userId)
		{
		    // The regimentIds list is stored by reference, so any later change the caller makes to
		    // it also shows in the payload.
		    _args = new ExpeditionArgs()
		    {
		        expeditionId = exId,
                regimentIds = regimentIds
		    };
		}

		ExpeditionArgs _args;

	    #region IHeroMessage

		public override bool AddSessionAuth {
			get {
				return true;
			}
		}

	    public override bool RequestStateDiff
		{
			get
			{
				return true;
			}
		}

	    public override object Payload
	    {
	        get { return _args; }
	    }

	    public class ExpeditionArgs
        {
            public string expeditionId;
            public List<string> regimentIds;
        }
	    #endregion
	}
}
