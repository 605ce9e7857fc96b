/*
 * Declares the shapes the JSON mapper fills from mission and user data: a named per-level scalar
 * table, and a user session that wraps regiments and item states keyed by string id, plus a list
 * of item details.
 */
using System.Collections.Generic;

namespace BattleExtension
{
	namespace Configuration
	{
		#region parsed mission data

		public class ParsedScalarTable
		{
			public double[] scalarLvl;
			public string scalarMapName = string.Empty;
		}

		#endregion

		#region parsed user data

		public class ParsedUserSession
		{
			public ParsedUserState user;
		}

		//{"user":{"index":0,"regiments":null,"items":null,"itemDetails":null}}
		public class ParsedUserState
		{
			public Dictionary <string, NewParsedUserRegiment> regiments;
			public Dictionary <string, NewParsedItemState> itemStates;
			public List <NewParsedItemDetails> itemDetails;
		}

		#endregion
	}
}
