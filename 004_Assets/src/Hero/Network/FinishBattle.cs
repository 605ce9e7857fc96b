/*
 * Sends the battle's FinishBattlePayload as the message body, rather than as separate parameters.
 */
namespace Hero.Network
{
	public class FinishBattle : StateDiffHeroMessage
	{
		public FinishBattle (string userId, FinishBattlePayload payload) : base (userId)
		{
			_payload = payload;
		}

		private FinishBattlePayload _payload;

		public override object Payload {
			get { return _payload; }
		}
	}
}
