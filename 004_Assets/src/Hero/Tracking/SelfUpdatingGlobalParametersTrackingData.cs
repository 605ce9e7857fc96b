/*
 * Answers every global tracking value by querying the controllers, the model or PlayerPrefs at the
 * moment of the call, so nothing is cached between calls. The controllers are handed in once.
 * Dispose drops them, after which the controller-backed methods hit null references, while UserID
 * and MaxFunnelStep still work.
 */
using System;
using NamingConventions;

namespace Hero.Tracking
{
	/// <summary>
	/// The player's global tracking values, read from the controllers at each call, so they are always current.
	/// </summary>
	public class SelfUpdatingGlobalParametersTrackingData : IGlobalParametersTrackingData
	{
		const string PVE = "PVE";
		const string PVP = "PVP";
		const string BANDITS = "Bandits";

		RegimentsController _regimentsController;
		MetaDataController _metaDataController;
		SupplyController _supplyController;
		WorldMapController _worldMapController;
		Hero.Models.GameModel _gameModel;

		public SelfUpdatingGlobalParametersTrackingData(RegimentsController regimentsController, MetaDataController metaDataController, SupplyController supplyController, WorldMapController worldMapController, Hero.Models.GameModel gameModel)
		{
			_regimentsController = regimentsController;
			_metaDataController = metaDataController;
			_supplyController = supplyController;
			_worldMapController = worldMapController;
			_gameModel = gameModel;
		}

		public int ArmyScore()
		{
			// Sums the raw double scores and rounds once: 10.4 + 10.4 = 20.8 gives 21, where
			// rounding each would give 20. Math.Round rounds halves to even, so 20.5 gives 20.
			double score = 0;
			foreach (StatefulRegiment regiment in _regimentsController.PlayerRegiments)
			{
				score += regiment._Score;
			}
			return (int)Math.Round(score);
		}

		public int BattleCount()
		{
			// Total of PvE, PvP and bandit battles played.
			return _metaDataController._PvEBattleCount + _metaDataController._PvPBattleCount + _metaDataController._BanditBattleCount;
		}

		public int HardCurrency()
		{
			return _supplyController.GetAmountOfHC();
		}

		public int SoftCurrency()
		{
			return _supplyController.GetAmountOfSupply(MetaGameConstants.SOFT_CURRENCY);
		}

		public int AvailablePveBattles()
		{
			return AvailableBattles(PVE);
		}

		public int AvailablePvpBattles()
		{
			return AvailableBattles(PVP);
		}

		public int AvailableBanditBattles()
		{
			return AvailableBattles(BANDITS);
		}

		public string UserID()
		{
			return IdentityPreferences.GetIdentity(IdentityPreferences.Keys.userId, null);
		}

		public string MaxFunnelStep()
		{
			return FunnelStep.MaxReached;
		}

		public string MatchedLocale()
		{
			// Before the session is initialized there is no parsed user session to read, so null
			// is sent instead.
			if (!_gameModel.IsSessionInitialized)
			{
				return null;
			}
			return _gameModel.User.ParsedUserSession.user.settings.matchedLocale;
		}

		public void Dispose()
		{
			_regimentsController = null;
			_metaDataController = null;
			_supplyController = null;
			_worldMapController = null;
			_gameModel = null;
		}

		int AvailableBattles(string battleType)
		{
			int count = 0;
			// Counts the playable missions whose battle type string matches exactly, case
			// included. For example, two "PVP" missions and one "PVE" give AvailablePvpBattles 2.
			foreach (APlayableMission mission in _worldMapController._PlayableMissions.Values)
			{
				if (mission._BattleType == battleType)
				{
					count++;
				}
			}
			return count;
		}
	}
}
