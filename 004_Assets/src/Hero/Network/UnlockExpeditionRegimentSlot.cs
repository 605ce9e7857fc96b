/*
 * Posts a session-signed unlock_expedition_regiment_slot request with the slot id under
 * "regimentSlotId", with RequestStateDiff set.
 */
namespace Hero.Network
{
	public class UnlockExpeditionRegimentSlot : DictionaryHeroMessage
	{
		public UnlockExpeditionRegimentSlot (string userId, string slotId) : base (userId)
		{
		    AddParameter("regimentSlotId", slotId);
		}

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

	    #endregion
	}
}
