/*
 * State-diff command that recovers the listed regiments. Unlike the parameter-based messages, it
 * sends a payload object holding the ids and a free flag.
 */
using System.Collections.Generic;

namespace Hero.Network
{
	public class RecoverRegiments : StateDiffHeroMessage
	{
		public RecoverRegiments (string userId, RecoverRegimentsPayload payload) : base (userId)
		{
			_payload = payload;
		}

		private RecoverRegimentsPayload _payload;

		public override object Payload {
			get { return _payload; }
		}
	}

	public class RecoverRegimentsPayload
	{
		public List<string> regimentIds;
		public bool free;
	}
}
