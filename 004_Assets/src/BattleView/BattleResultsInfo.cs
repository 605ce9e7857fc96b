/*
 * Collects a battle's outcome for a results view: one record per unit, turn and loss counters, the
 * winner and the end reason. AddUnit builds a UnitResult from a logic unit and its view. It seeds
 * the record's statistics with the starting stack size and hit points. It then files the record in
 * the environment table or the ordinary unit table, depending on whether the unit is an
 * EnvironmentUnit. RemoveUnit and GetUnitResult pick the table by the same test, so a unit is
 * found only in the table it was added to. The counters only grow, through NewTurn and the Lose
 * methods, and MarkWagonTurn snapshots the current turn count.
 */
using System.Collections.Generic;
using BattleExtension;
using BattleLogic;
using BattleLogic.Units;
using BattleView.Units;

namespace BattleView
{
	/// <summary>
	/// Snapshot of one unit's identity and display data, taken when the battle adds it, plus a
	/// statistics object that is filled in as the battle runs.
	/// </summary>
	public class UnitResult
	{
		string _unitId;
		string _unitName;
		string _unitPortrait;
		string _unitBorder;
		string _unitBorderRarity;
		string _playerId;
		UnitClass _class;
		/// <summary>
		/// Starts empty; callers fill it through ItemIds, which hands out this same list rather
		/// than a copy.
		/// </summary>
		List<string> _itemIds;

		UnitStatistics _statistics;
		public UnitResult(string unitId, string unitName, string unitPortrait, string unitBorder, string unitBorderRarity, string playerId, UnitClass unitClass)
		{
			_unitId = unitId;
			_unitName = unitName;
			_playerId = playerId;
			_unitPortrait = unitPortrait;
			_unitBorder = unitBorder;
			_unitBorderRarity = unitBorderRarity;
			_class = unitClass;
			_statistics = new UnitStatistics();
			_itemIds = new List<string>();
		}

		public UnitStatistics Statistics
		{
			get { return _statistics; }
		}

		public string Id
		{
			get { return _unitId; }
		}
		public string Portrait
		{
			get { return _unitPortrait; }
		}
		public string Border
		{
			get { return _unitBorder; }
		}
		public string UnitBorderRarity
		{
			get { return _unitBorderRarity; }
		}
		public string PlayerId
		{
			get { return _playerId; }
		}
		public UnitClass UnitClass
		{
			get { return _class; }
		}
		/// <summary>
		/// Recomputed from UnitClass on every read, so it always matches the class given at
		/// construction.
		/// </summary>
		public UnitType UnitType
		{
			get { return ConvertUnitClassToUnitType(); }
		}
		public List<string> ItemIds
		{
			get { return _itemIds; }
		}

		/// <summary>
		/// Maps the logic-side class to the global UnitType enum; Archer becomes Ranged, and any
		/// class not listed falls back to UnitType.None.
		/// </summary>
		private UnitType ConvertUnitClassToUnitType()
		{
			switch (UnitClass)
			{
				case UnitClass.Archer:
					return global::UnitType.Ranged;
				case UnitClass.Guardian:
					return global::UnitType.Guardian;
				case UnitClass.LightCavalry:
					return global::UnitType.LightCavalry;
				case UnitClass.Mage:
					return global::UnitType.Mage;
				case UnitClass.Boss:
					return global::UnitType.Boss;
				case UnitClass.Pike:
					return global::UnitType.Pike;
				default:
					return global::UnitType.None;
			}
		}
	}

	public class CrushingVictoryResultsInfo
	{
		public CrushingVictoryType type;
		public int amountLeft;
		public bool isCrushing;
	}

	public class BattleResultsInfo
	{
		/// <summary>
		/// Keyed by the logic unit object; environment units go to _environment instead, so
		/// GetUnits returns only non-environment units.
		/// </summary>
		Dictionary<BaseUnit, UnitResult> _units = new Dictionary<BaseUnit, UnitResult>();
		Dictionary<BaseUnit, UnitResult> _environment = new Dictionary<BaseUnit, UnitResult>();
		/// <summary>
		/// Exposed directly through UnitXPs; nothing in this class writes to it.
		/// </summary>
		Dictionary<string, int> _unitXPs = new Dictionary<string, int>();

		BaseHeroPlayer _winner;
		int _turnsPlayed;
		int _unitsLost;
		int _enemyUnityLost;
		int _environmentUnitsLost;
		bool _isCrushingVictory;
		int _turnWagon;
		GameEndReason _reason;

		public Dictionary<string, int> UnitXPs
		{
			get { return _unitXPs; }
		}
		public void SetWinner(BaseHeroPlayer winner)
		{
			_winner = winner;
		}

		public void SetEndReason(GameEndReason reason)
		{
			_reason = reason;
		}

		/// <summary>
		/// Stores the turn count at the moment of the call; for example, after three NewTurn calls
		/// it stores 3, and a later call overwrites the value.
		/// </summary>
		public void MarkWagonTurn()
		{
			_turnWagon = _turnsPlayed;
		}

		public void SetCrushingVictory(bool isCrushing)
		{
			_isCrushingVictory = isCrushing;
		}

		public void NewTurn()
		{
			_turnsPlayed++;
		}

		public void LoseUnit()
		{
			_unitsLost++;
		}

		public void LoseEnemyUnit()
		{
			_enemyUnityLost++;
		}

		public void LoseEnvironmentUnit()
		{
			_environmentUnitsLost++;
		}

		/// <summary>
		/// Dictionary.Add throws if the same unit is added twice. StackSizeLeft starts equal to
		/// InitialStackSize.
		/// </summary>
		public void AddUnit(BaseUnit unit, UnitView unitView, string playerId)
		{
			UnitResult item = new UnitResult(unitView.GetUnitId(), unit.Name, unitView.GetPortrait(), unitView.GetPortraitFrameSprite(), unitView.GetPortraitFrameRarity(), playerId, unit.DamageSystem.Class);
			item.Statistics.InitialStackSize = unit.DamageSystem.UnitsLeft;
			item.Statistics.InitialHitpoints = unit.DamageSystem.HP();
			item.Statistics.StackSizeLeft = unit.DamageSystem.UnitsLeft;
			if (unit is EnvironmentUnit)
			{
				_environment.Add(unit, item);
			}
			else
			{
				_units.Add(unit, item);
			}
		}

		/// <summary>
		/// Removing a unit that was never added does nothing, because of the ContainsKey check.
		/// </summary>
		public void RemoveUnit(BaseUnit unit)
		{
			if (unit is EnvironmentUnit)
			{
				RemoveUnit(unit, _environment);
			}
			else
			{
				RemoveUnit(unit, _units);
			}
		}

		void RemoveUnit(BaseUnit unit, Dictionary<BaseUnit, UnitResult> list)
		{
			if (list.ContainsKey(unit))
			{
				list.Remove(unit);
			}
		}

		public Dictionary<BaseUnit, UnitResult> GetUnits()
		{
			return _units;
		}

		/// <summary>
		/// Returns null when the unit is not in its table, since TryGetValue leaves the out value
		/// at its default.
		/// </summary>
		public UnitResult GetUnitResult(BaseUnit unit)
		{
			if (unit is EnvironmentUnit)
			{
				return GetUnitResult(unit, _environment);
			}
			return GetUnitResult(unit, _units);
		}

		UnitResult GetUnitResult(BaseUnit unit, Dictionary<BaseUnit, UnitResult> list)
		{
			UnitResult result;
			list.TryGetValue(unit, out result);
			return result;
		}

		public BaseHeroPlayer GetWinner()
		{
			return _winner;
		}

		public GameEndReason GetEndReason()
		{
			return _reason;
		}

		public bool GetCrushingVictory()
		{
			return _isCrushingVictory;
		}

		public int GetTurnsPlayed()
		{
			return _turnsPlayed;
		}

		public int GetUnitsLost()
		{
			return _unitsLost;
		}

		public int GetEnemyUnitsLost()
		{
			return _enemyUnityLost;
		}

		public int GetEnvironmentUnitsLost()
		{
			return _environmentUnitsLost;
		}

		public int GetTurnWagon()
		{
			return _turnWagon;
		}
	}

	public class BattleResultsTrackingInfo
	{
		public int humanAttacks;
		public int decimateAttacks;
		public int abilityAttacks;
		public int turnsPlayed;
		public int humanLosses;
		public int enemyLosses;

		public float avgFps = -1f;
		public float lowFps = -1f;
		public float minFps = -1f;
		public int roundTime = -1;
	}
}
