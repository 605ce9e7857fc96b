/*
 * Presents a unit taking part in a battle through the IRegimentPresenter interface used by
 * regiment screens. GetRegiment picks the player or enemy meta-game context by the unit's owner
 * and builds the presenter. The constructor copies XP, star level, rank flag, title, score and
 * status flags from that context once, while stack size, stats, icons and class data are read from
 * the live battle unit on every access. Displayed XP includes what this battle awards, computed by
 * the XP formula from the unit's battle statistics. Shop, upgrade, recovery, promotion and item
 * members return fixed values (false, null, empty) or do nothing.
 */
using BattleExtension;
using BattleExtension.Configuration;
using BattleExtension.Enumerations;
using BattleExtension.Formulas;
using BattleLogic;
using BattleLogic.Units;
using BattleView;
using BattleView.UIStateMachine;
using HeroUI.Presenter.Observers;
using System;
using System.Collections.Generic;

namespace HeroUI.Presenter.Objects
{
	public class BattleRegimentPresenter : IRegimentPresenter, IWaitingTimeObserver, IRegimentPurchaseObserver, IRegimentRecoveringObserver, IItemEquipObserver, IRegimentUpgradeObserver
	{
        private IUnit _unit;
        /// <summary>
        /// Taken from the unit's view definition, not from the meta-game context, and used by
        /// Level, RankName and HasRank.
        /// </summary>
        private int level;
        private int xp;
        private int maxLevelXP;
        private int starLevel;
        /// <summary>
        /// Battle statistics for this unit; GainedXP reads them on each access rather than caching
        /// a total.
        /// </summary>
        private UnitResult unitResult;
        private IXpFormula xpFormula;
		/// <summary>
		/// Passed to the XP formula as the reference stack size, next to the stack size the unit
		/// started the battle with.
		/// </summary>
		private int fullStackSize;
        private string i18nTitle;
        private double regimentScore;

        public BattleRegimentPresenter(IUnit unit, IMetaGameUnitContext unitContext, UnitResult unitResult, IXpFormula xpFormula)
        {
            _unit = unit;
            this.unitResult = unitResult;
            this.xpFormula = xpFormula;
            xp = unitContext.XP;
            maxLevelXP = unitContext.CurrentLevelMaxXP;
            level = unit.Definition.ViewDefinition.Level;
            IsRecovering = unitContext.IsRecovering;
			starLevel = unitContext.StarLevel;
			HasNextRank = unitContext.HasNextRank;
			fullStackSize = unitContext.FullStackSize;
            OnExpedition = unitContext.OnExpedition;
            i18nTitle = unitContext.I18nTitle;
            regimentScore = unitContext.RegimentScore;
        }

        private int GainedXP
        {
            get
            {
                // Recomputed on every read from killing blows, damage dealt and the starting stack
                // size of this battle.
                return xpFormula.CalculateXP(unitResult.UnitType, unitResult.Statistics.TotalKillingBlows, unitResult.Statistics.TotalDamageDealt, unitResult.Statistics.InitialStackSize, fullStackSize);
            }
        }

		#region IRegimentPresenter implementation
		public string Id
		{
			get
			{
                return _unit.Definition.ViewDefinition.UnitId;
            }
		}

		public string PortraitIcon
		{
			get
			{
                return _unit.Definition.ViewDefinition.Portrait;
            }
		}

        public string PortraitAtlasPath
        {
            get
            {
                return NamingConventions.Paths.PortraitAtlasPath(_unit.Definition.ViewDefinition.Specie);
            }
        }

        public string RegimentAtlasPath
        {
            get
            {
                return NamingConventions.Paths.RegimentAtlasPath(_unit.Definition.ViewDefinition.Specie, _unit.Definition.ViewDefinition.Type, _unit.Definition.ViewDefinition.HeadId);
            }
        }

		public int CurrentStackSize
		{
			get
			{
                // Units left in the battle stack right now, whereas RecoveredStackSize and
                // MaxLevelStackSize both report the definition's StackSize.
                return _unit.Base.DamageSystem.UnitsLeft;
            }
		}

		public int RecoveredStackSize
		{
			get
			{
                return _unit.Definition.BattleDefinition.StackSize;
			}
		}

		public int MaxLevelStackSize
		{
			get
			{
                return _unit.Definition.BattleDefinition.StackSize;
			}
		}

		public int CurrentXP
		{
			get
			{
                // Previous XP plus this battle's gain, capped at the level maximum: with xp 80, a
                // gain of 50 and maxLevelXP 100 it returns 100.
                return Math.Min(xp + GainedXP, maxLevelXP);
            }
		}

		public int MaxLevelXP {
			get{
                return maxLevelXP;
			}				
		}

		public int MaxLevelXPFor(int level)
		{
            // Returns 0 for any level.
            return 0;
		}

		public int Level
		{
			get
			{
                return level;
            }
		}

		public string BorderIcon
		{
			get
			{
                return _unit.Definition.ViewDefinition.PortraitFrame;
            }
		}

        public string BorderRarity
        {
            get
            {
                return _unit.Definition.ViewDefinition.PortraitFrameRarity;
            }
        }

		public string BorderSpriteForLevel(int level)
		{
            // Ignores level and returns the unit's current frame, as BorderRarityForLevel does for
            // rarity.
            return _unit.Definition.ViewDefinition.PortraitFrame;
        }

		public string BorderRarityForLevel(int level)
		{
            return _unit.Definition.ViewDefinition.PortraitFrameRarity;
        }

		public string LocalizedRankNameForLevel(int level)
		{
			return string.Empty;
		}

		public int StarLevel
		{
			get
			{
				return starLevel;
			}
		}


		public bool HasNextStarLevel {
			get {
				return false;
			}
		}

		public float LevelProgress
		{
			get
			{
				return CalculateLevelProgress();
			}
		}

		public string XPProgressString
		{
			get
			{
				// Passes CurrentXP, so the text includes XP gained in this battle and shares its
				// cap.
				return StringUtils.FormatRegimentXpForProgressBar(
						CurrentXP,
						MaxLevelXP,
                        HasNextRank,
                        default(StringUtils.FormatRegimentXpForProgressBarDisplayOptions));
            }
        }

        public double RegimentScore
        {
            get
            {
                return regimentScore;
            }
        }

        public int SortId
        {
            get
            {
				// Logs an info message and returns 0 on every read.
				DebugLog.Info("..anyways that sortId here is not initialized..");
				return 0;
            }
        }

		public string Name
		{
			get
			{
                return i18nTitle;
			}
		}

		public MovementType MovementType
		{
			get
			{
				return _unit.Definition.BattleDefinition.MovementType;
			}
		}

		public string Description
		{
			get
			{
				return string.Empty;
			}
		}

		public string SpeciesName
		{
			get
			{
				return string.Empty;
			}
		}

		public string ClassIcon
		{
			get
			{
				return NamingConventions.Assets.ClassIcon(_unit.Definition.ViewDefinition.Type);
			}
		}

		public List<IItemPresenter> Items
		{
			get
			{
				return new List<IItemPresenter>();
			}
		}



		public string RankName
		{
			get
			{
                // Built from the level number through NamingConventions; BattleStatsPresenter
                // passes this value through LocalizationManager.
                return NamingConventions.Localization.LocalizedRegimentRankAsNumber(level);
			}
		}

		public List<IAbilityPresenter> Abilities
		{
			get
			{
				return new List<IAbilityPresenter>();
			}
		}

		public IStatsPresenter Stats
		{
			get
			{
				return GetLazyStats();
			}
		}

		public List<IDecimatePresenter> DecimateTargets
		{
			get
			{
				return GetLazyDecimateTargets();
			}
		}

		public string DecimateTargetsCSV
		{
			get
			{
				var csv = string.Empty;
				// Each read rebuilds the target list through DecimateTargets and joins the
				// localized plural names with ", ", so two targets give "A, B"; no targets give an
				// empty string.
				foreach (var target in DecimateTargets)
				{
					if (csv.Length > 0)
						csv += ", ";
					csv += LocalizationManager.GetLocalizedString(NamingConventions.Localization.UnitTypePlural(target.UnitType));
				}
				return csv;
			}
		}

        /// <summary>
        /// Builds a new list on each call, with nothing cached. It maps the view unit type to a
        /// UnitClass, asks CounterTable which classes that class counters, and maps each back to a
        /// UnitType for a DecimatePresenter.
        /// </summary>
        private List<IDecimatePresenter> GetLazyDecimateTargets()
        {
			// Guardian is the fallback for any view type the switch does not list; Cavalry maps to
			// LightCavalry.
			UnitClass type = UnitClass.Guardian;
			switch (_unit.Definition.ViewDefinition.Type) {
				case BattleExtension.Enumerations.UnitTypes.Archer:
					type = UnitClass.Archer;
					break;
				case BattleExtension.Enumerations.UnitTypes.Cavalry:
					type = UnitClass.LightCavalry;
					break;
				case BattleExtension.Enumerations.UnitTypes.Guardian:
					type = UnitClass.Guardian;
					break;
				case BattleExtension.Enumerations.UnitTypes.Mage:
					type = UnitClass.Mage;
					break;
				case BattleExtension.Enumerations.UnitTypes.Pike:
					type = UnitClass.Pike;
					break;
				case BattleExtension.Enumerations.UnitTypes.Boss:
					type = UnitClass.Boss;
					break;
			}
			var decimatePresenters = new List<IDecimatePresenter>();

			CounterTable.Counters(UnitClass.Archer, UnitClass.Archer);
			foreach (var unit in CounterTable.CounterList(type))
			{
				// Guardian is again the fallback, and UnitClass.Archer maps to UnitType.Ranged.
				var x = UnitType.Guardian;
				switch (unit)
				{
					case UnitClass.Archer:
						x = UnitType.Ranged;
						break;
					case UnitClass.LightCavalry:
						x = UnitType.LightCavalry;
						break;
					case UnitClass.Guardian:
						x = UnitType.Guardian;
						break;
					case UnitClass.Mage:
						x = UnitType.Mage;
						break;
					case UnitClass.Pike:
						x = UnitType.Pike;
						break;
					case UnitClass.Boss:
						x = UnitType.Boss;
						break;
				}
				decimatePresenters.Add(new DecimatePresenter(x));
			}
            return decimatePresenters;
        }

		private IStatsPresenter GetLazyStats()
        {
			// A new stats presenter is built on every read; passing this lets it read rank, class,
			// XP and stack size from this presenter.
			return new BattleStatsPresenter(_unit, this);
        }

		public bool IsPromotionAvailableAndAffordable()
		{
			return false;
		}

		public bool IsItemImprovementAvailable()
		{
			return false;
		}

		public bool IsItemImprovementAvailable(Slot slot)
		{
			return false;
		}

		public bool IsUpgradeImprovementAvailable()
		{
			return false;
		}

		public bool IsUpgradeImprovementAvailableFromAmount(int amount)
		{
			return false;
		}

		public bool IsClaimableUpgradeSetAvailable()
		{
			return false;
		}

		public bool HasNextRank
		{
			get;
			private set;
		}

		// the battle knows the ranks up to the regiment's next one
		public bool HasRank(int rank)
		{
			// With level 3, ranks up to 3 are always true, rank 4 is true only when HasNextRank is
			// set, and rank 5 or higher is false.
			return rank <= level || (rank == level + 1 && HasNextRank);
		}

		public bool IsUnlockableAndAffordable()
		{
			return false;
		}

		public bool IsUnlocked()
		{
			return true;
		}

		public void RegisterAsEquipObserver(IItemEquipObserver observer)
		{
		}

		public void UnregisterAsEquipObserver(IItemEquipObserver observer)
		{
		}

		public void OnItemEquip()
		{
		}

		private IShopItemPresenter GetShopItem()
		{
			return null;
		}

		public void RegisterAsPurchaseObserver(IRegimentPurchaseObserver observer)
		{

		}

		public void UnregisterAsPurchaseObserver(IRegimentPurchaseObserver observer)
		{
		}

		public virtual void OnRegimentPurchase(string regimentId)
		{
		}

		public string DamageType
		{
			get
			{
				// Only the Mage type counts as magical; every other type, Boss included, is
				// reported as "Physical".
				return _unit.Definition.ViewDefinition.Type != BattleExtension.Enumerations.UnitTypes.Mage ? "Physical" : "Magical";
			}
		}

		public string Narrative {
			get {
				return NamingConventions.Localization.RegimentNarrative(_unit.Definition.ViewDefinition.UnitName);
			}
		}

		public string SpeciesClassHash
		{
			get
			{
				return NamingConventions.Assets.SpeciesClassHash(_unit.Definition.ViewDefinition);
			}
		}

		public string ClassName
		{
			get
			{
                // The cast converts by numeric value, so it relies on each UnitTypes value
                // matching the UnitType member of the same meaning.
                return NamingConventions.Localization.UnitTypePlural((UnitType)_unit.Definition.ViewDefinition.Type);
            }
		}

		public RegimentState State
		{
			get
			{
				return RegimentState.Active;
			}
		}

		public IRecoveringWaitingTimePresenter CurrentRecovery
		{
			get
			{
				return null;
			}
		}

		public List<IRegimentUpgradeSetPresenter> UpgradeSets
		{
			get
			{
				return null;
			}
		}

		public bool IsRecovering { get; private set; }

		public bool IsItemForging
		{
			get
			{
				return false;
			}
		}

		public bool OnExpedition { get; private set; }

		public IShopItemPresenter ShopItem
		{
			get
			{
				return null;
			}
		}

		public void ListenUpgrade(IRegimentUpgradeObserver observer)
		{
        }

		public void UnlistenUpgrade(IRegimentUpgradeObserver observer)
		{
        }

		
		public void ListenRecovery(IRegimentRecoveringObserver observer)
		{
        }

		public void ListenPromotion(IRegimentPromotionObserver observer)
		{

		}

		public void UnlistenPromotion(IRegimentPromotionObserver observer)
		{

		}
		#endregion

		public void PromotionFinished()
		{
		}

		public void StartRecovery()
		{
		}

		public void PartialRecovery()
		{
		}

		public void FullRecovery()
		{
		}

		#region IRegimentUpgradeObserver

		public void UpgradeFinished(IRegimentPresenter regiment)
		{
		}

		public void OnStartUpgrade()
		{
		}
		#endregion

		#region IWaitingTimeObserver

		public void RemainingTimeChanged()
		{
		}

		public void UnlistenRecovery(IRegimentRecoveringObserver observer)
		{
		}

		#endregion

		private float CalculateLevelProgress()
		{
			// Uses the capped CurrentXP, so 60 of 100 gives 0.6 and the bar stops at 1 once the
			// cap is reached.
			return (float)CurrentXP / (float)MaxLevelXP;
		}

		public IStatsPresenter CompareStatsWithItem(IItemPresenter item)
		{
			return null;
		}

		public IStatsPresenter CompareStatsAfterFusing(IItemPresenter fusedItem)
		{
			return null;
		}

		#region Static Methods
		public static BattleRegimentPresenter GetRegiment(IViewDataSourceDelegate viewDataSourceDelegate, IMetaGameUnitCollection metaGameUnitCollection, IXpFormula xpFormula, BaseUnit baseUnit, IUnitDefinition unitDefinition)
		{
			IMetaGameUnitContext unitContext;
			// Human-owned units take the player's context; every other owner takes the enemy
			// context, both looked up by unit name.
			if (baseUnit.Owner is Human)
			{
				unitContext = metaGameUnitCollection.GetMetaGameUnitContextForPlayer(unitDefinition.ViewDefinition.UnitName);
			}
			else
			{
				unitContext = metaGameUnitCollection.GetMetaGameUnitContextForEnemy(unitDefinition.ViewDefinition.UnitName);
			}
			// The result and the battle unit both come from the view data source for the same base
			// unit, so live reads and XP gain refer to one unit.
			var unitResult = viewDataSourceDelegate.GetUnitResult(baseUnit);
			var unit = viewDataSourceDelegate.GetUnit(baseUnit);
			var regiment = new BattleRegimentPresenter(unit, unitContext, unitResult, xpFormula);
			return regiment;
		} 
		#endregion

		#region IRegimentPresenter implementation

		public IStarPromotionPresenter GetStarConfig(int starLevel)
		{
			return null;
		}

		public List<IStarPromotionPresenter> StarLevelConfigs
		{
			get
			{
				return null;
			}
		}

		public IStarPromotionPresenter CurrentStarConfig
		{
			get
			{
				return null;
			}
		}

		public IStarPromotionPresenter NextStarConfig
		{
			get
			{
				return null;
			}
		}

		public void UpgradeStarted(IRegimentPresenter regiment, IRegimentUpgradeSetItemPresenter upgrade)
		{
		}

		public void UpgradeFinished(IRegimentPresenter regiment, IRegimentUpgradeSetItemPresenter upgrade)
		{
		}

		public void UpgradeApplied(IRegimentPresenter regiment)
		{
		}
		#endregion

		#region IObserver implementation


		public bool Equals(IRegimentPresenter other)
		{
			// Two presenters are equal when they wrap the same battle unit, compared with == on
			// Base; presenters of any other class are never equal.
			return other is BattleRegimentPresenter && (other as BattleRegimentPresenter)._unit.Base == _unit.Base;
		}

		#endregion
	}
}
