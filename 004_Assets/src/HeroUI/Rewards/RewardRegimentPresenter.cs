/*
 * Wraps a regiment and its template as an IRegimentPresenter for reward screens, showing a fixed
 * snapshot of level, star level and stack sizes. Display values come from the regiment data, the
 * template and the localization and asset naming helpers, while rank names, XP targets and border
 * art use the level stored at construction. Listener, observer and upgrade calls do nothing and
 * availability checks return fixed answers. Many members throw NotSupportedException, so callers
 * should use only the display members. A static counter gives each instance its own number, which
 * goes into its hash.
 */
using System;
using System.Collections.Generic;
using BattleLogic.Units;
using Hero;
using Hero.Controllers;
using Hero.Models;
using HeroUI;
using HeroUI.Presenter;
using HeroUI.Presenter.Objects;
using HeroUI.Presenter.Observers;
using NamingConventions;

namespace HeroUI.Rewards
{
	public class RewardRegimentPresenter : IRegimentPresenter, IWaitingTimeObserver, IRegimentPurchaseObserver, IRegimentRecoveringObserver, IItemEquipObserver, IRegimentUpgradeObserver
	{

		/// <summary>
		/// Shared by every instance and bumped by the parameterless constructor, which both other
		/// constructors chain to, so the first instance gets 1.
		/// </summary>
		static int accumulatedInstanceCount = 0;
		global::Regiment regiment = null;
		StatefulRegiment statefulRegiment = null;
		RegimentTemplate regimentTemplate = null;
		int level;
		int instanceId;

		int starLevel;
		int currentStackSize;

		string i18nTitle;

		public RewardRegimentPresenter ()
		{
			instanceId = ++accumulatedInstanceCount;
		}

		/// <summary>
		/// For a plain regiment the level is 1 and the star level 0. A stack size of -1 means the
		/// template's initial full stack size, and a recovered size of -1 then copies the current
		/// size. For example, with a full size of 20 and both left at -1, both sizes become 20 and
		/// IsRecovering is false.
		/// </summary>
		public RewardRegimentPresenter (global::Regiment regiment, RegimentTemplate regimentTemplate, int currentStackSize = -1, int recoveredStackSize = -1)
			: this()
		{
			this.regiment = regiment;
			this.regimentTemplate = regimentTemplate;
			this.level = 1;
			this.starLevel = 0;
			this.currentStackSize = currentStackSize;
			this.RecoveredStackSize = recoveredStackSize;

			if (this.currentStackSize == -1)
			{
				this.currentStackSize = this.regimentTemplate.GetInitialStats()._FullStackSize;
			}

			if (this.RecoveredStackSize == -1)
			{
				this.RecoveredStackSize = this.currentStackSize;
			}
		}

		/// <summary>
		/// For an owned regiment the star level comes from the regiment, the level is passed in,
		/// and the same -1 defaults apply. The regiment is kept as a StatefulRegiment, which
		/// enables the XP and live-level lookups, and also as the base Regiment that the display
		/// members read.
		/// </summary>
		public RewardRegimentPresenter (StatefulRegiment regiment, RegimentTemplate regimentTemplate, int level, int currentStackSize = -1, int recoveredStackSize = -1)
			: this()
		{
			this.statefulRegiment = regiment;
			this.regiment = regiment;
			this.regimentTemplate = regimentTemplate;
			this.level = level;
			this.starLevel = regiment._StarLevel;
			this.currentStackSize = currentStackSize;
			this.RecoveredStackSize = recoveredStackSize;

			if (this.currentStackSize == -1)
			{
				this.currentStackSize = this.regimentTemplate.GetInitialStats()._FullStackSize;
			}

			if (this.RecoveredStackSize == -1)
			{
				this.RecoveredStackSize = this.currentStackSize;
			}
		}

		#region IPresenter caching

		/// <summary>
		/// Mixes Id with the per-instance number. A regiment with Id archers built as instance 3
		/// hashes the string rewardregiment_archers_3, so two instances for the same regiment hash
		/// apart.
		/// </summary>
		public override int GetHashCode ()
		{
			return string.Format ("rewardregiment_{0}_{1}", Id, instanceId).GetHashCode ();
		}

		#region IEquatable<ItemPresenter> implementation

		/// <summary>
		/// True only for another RewardRegimentPresenter that wraps the same regiment object,
		/// compared by reference.
		/// </summary>
		public bool Equals (IRegimentPresenter other)
		{
			return (other is RewardRegimentPresenter && (other as RewardRegimentPresenter).regiment == this.regiment);
		}

		#endregion
		#endregion

		#region IRegimentPresenter implementation

		public IStatsPresenter CompareStatsWithItem (IItemPresenter item)
		{
			return null;
		}

		public IStatsPresenter CompareStatsAfterFusing (IItemPresenter item)
		{
			return null;
		}

		public void ListenRecovery (IRegimentRecoveringObserver observer)
		{
		}

		public void UnlistenRecovery (IRegimentRecoveringObserver observer)
		{
		}

		public void ListenUpgrade (IRegimentUpgradeObserver observer)
		{
		}

		public void UnlistenUpgrade (IRegimentUpgradeObserver observer)
		{
		}

		public bool IsItemImprovementAvailable ()
		{
			return false;
		}

		public bool IsPromotionAvailableAndAffordable ()
		{
			return false;
		}

		public bool IsUnlockableAndAffordable ()
		{
			return false;
		}

		public bool IsUnlocked ()
		{
			return true;
		}

		public bool IsItemImprovementAvailable (Slot slot)
		{
			return false;
		}

		public bool IsUpgradeImprovementAvailable ()
		{
			return false;
		}

		public bool IsUpgradeImprovementAvailableFromAmount (int amount)
		{
			return false;
		}

		public bool IsClaimableUpgradeSetAvailable ()
		{
			return false;
		}

		public bool OnExpedition {
			get { return false; }
		}

		public void RegisterAsEquipObserver (IItemEquipObserver observer)
		{

		}

		public void UnregisterAsEquipObserver (IItemEquipObserver observer)
		{

		}

		public void RegisterAsPurchaseObserver (IRegimentPurchaseObserver observer)
		{

		}

		public void UnregisterAsPurchaseObserver (IRegimentPurchaseObserver observer)
		{

		}

		public string Id {
			get { return regiment.id; }
		}

		public string Name {
			get { return regiment._I18nTitle; }
		}

		public string Description {
			get { return regiment._I18nDesc; }
		}

		public string SpeciesName {
			get { return Localization.SpeciesTitle (regiment.species); }
		}

		public string ClassName {
			get { return Localization.UnitTypePlural (regimentTemplate._BaseClass); }
		}

		public MovementType MovementType {
			get { 
				// Only the exact string Walking maps to Walking; any other value, including null,
				// yields Flying.
				if (regiment.movementType == "Walking")
				{
					return MovementType.Walking;
				} 

				return MovementType.Flying;
			}
		}

		public string Narrative {
			get { return Localization.RegimentNarrative (regiment.id); }
		}

		public string PortraitIcon {
			get { return ParsedRegimentExtensions._PortraitFileName (regiment); }
		}

		public string PortraitAtlasPath {
			get { return Paths.PortraitAtlasPath (regiment.species); }
		}

		public string RegimentAtlasPath {
			get { 
				return Paths.RegimentAtlasPath (
					regiment.species, 
					regiment.unitType, 
					regiment.artHeadId
				); 
			}
		}

		/// <summary>
		/// Border sprite and rarity follow the stored level, not the owned regiment's live level
		/// that HasNextRank reads.
		/// </summary>
		public string BorderIcon {
			get { return BorderSpriteForLevel(level); }
		}

		/// <summary>
		/// Gets the rarity of the border icon.
		/// </summary>
		/// <value>The rarity of the border icon.</value>
		public string BorderRarity {
			get { return BorderRarityForLevel(level); }
		}

		/// <summary>
		/// Gets the total recovery size of the player's regiment.
		/// </summary>
		/// <value>The total recovery size of the player's regiment.</value>
		public int CurrentStackSize {
			get { return currentStackSize; }
		}

		public int RecoveredStackSize { get; private set; }

		public string ClassIcon {
			get { return Assets.ClassIcon (regiment.unitType); }
		}

		public string DamageType {
			get { throw new NotSupportedException (); }
		}

		public string RankName {
			get { return Localization.LocalizedRegimentRankAsNumber (level); }
		}

		/// <summary>
		/// Returns the numbered rank name when the template defines that level, otherwise the
		/// localized max-rank text built from this regiment's Name.
		/// </summary>
		public string LocalizedRankNameForLevel (int level)
		{
			if (regimentTemplate.HasLevel (level)) {
				return Localization.LocalizedRegimentRankAsNumber (level);
			} 
			return LocalizationManager.GetLocalizedString (Localization.LocalizedRegimentMaxRankReached (Name));
		}

		public bool HasNextRank {
			// Uses the owned regiment's live level when there is one, otherwise the stored level;
			// at level 3 it asks the template whether level 4 exists.
			get { return HasRank ((statefulRegiment != null ? statefulRegiment._Level : level) + 1); }
		}

		public bool HasRank (int rank)
		{
			return regimentTemplate.HasLevel (rank);
		}

		public string SpeciesClassHash {
			get { throw new NotSupportedException (); }
		}

		/// <summary>
		/// Plain regiments carry no XP, so this reports 0 for them.
		/// </summary>
		public int CurrentXP {
			get { return statefulRegiment != null ? statefulRegiment._CurrentXP : 0; }
		}

		public int MaxLevelXP {
			get { return MaxLevelXPFor (level + 1); }
		}

		/// <summary>
		/// Returns the template's XP figure for the given level. Past the last defined level it
		/// returns CurrentXP instead, so a maxed regiment's progress reads full, for example
		/// 350/350.
		/// </summary>
		public int MaxLevelXPFor (int level)
		{
			if (regimentTemplate.HasLevel (level)) {
				return regimentTemplate.XpForLevel (level);
			} 
			return CurrentXP;
		}

		public int Level {
			get { return level; }
		}

		/// <summary>
		/// The localized BattleEnd_XPDisplay format gets a single argument such as 120/300, which
		/// is CurrentXP over the XP figure for the next level.
		/// </summary>
		public string XPProgressString {
			get {
				return string.Format (
					LocalizationManager.GetLocalizedString ("BattleEnd_XPDisplay"),
				                      string.Format ("{0}/{1}", CurrentXP, MaxLevelXP)
				);
			}
		}

		public int StarLevel {
			get { return starLevel; }
		}

		public bool HasNextStarLevel {
			get { return false; }
		}

		public int SortId {
			get { return regiment.sortId; }
		}

		public double RegimentScore {
			get { throw new NotSupportedException (); }
		}

		public bool IsRecovering {
			// True whenever the two stack sizes differ, for example current 12 with recovered 20.
			// The constructors make them equal unless a recovered size other than -1 is passed in.
			get { return !(CurrentStackSize == RecoveredStackSize); }
		}

		public bool IsItemForging {
			get { throw new NotSupportedException (); }
		}

		public IShopItemPresenter ShopItem {
			get { throw new NotSupportedException (); }
		}

		public IRecoveringWaitingTimePresenter CurrentRecovery {
			get { throw new NotSupportedException (); }
		}

		public RegimentState State {
			get { return RegimentState.Active; }
		}

		public float LevelProgress {
			get { throw new NotSupportedException (); }
		}

		public List<IRegimentUpgradeSetPresenter> UpgradeSets {
			get { throw new NotSupportedException (); }
		}

		/// <summary>
		/// Maps the template's base class to a battle unit class, with unmatched classes falling
		/// back to Guardian. It then asks the counter table for that class's list and wraps each
		/// entry as a DecimatePresenter after mapping it back to a UnitType. A Ranged template is
		/// looked up as Archer, and an Archer entry in the result becomes Ranged.
		/// </summary>
		public List<IDecimatePresenter> DecimateTargets {
			get { 
				BattleLogic.UnitClass targetClass = BattleLogic.UnitClass.Guardian;
				switch (regimentTemplate._BaseClass)
				{
				case UnitType.Ranged:
					targetClass = BattleLogic.UnitClass.Archer;
					break;
				case UnitType.LightCavalry:
					targetClass = BattleLogic.UnitClass.LightCavalry;
					break;
				case UnitType.Guardian:
					targetClass = BattleLogic.UnitClass.Guardian;
					break;
				case UnitType.Mage:
					targetClass = BattleLogic.UnitClass.Mage;
					break;
				case UnitType.Pike:
					targetClass = BattleLogic.UnitClass.Pike;
					break;
				case UnitType.Boss:
					targetClass = BattleLogic.UnitClass.Boss;
					break;
				}
				
				List<IDecimatePresenter> decimatePresenters = new List<IDecimatePresenter>();
				bool _dmgMod = BattleLogic.CounterTable.Counters (BattleLogic.UnitClass.Archer, BattleLogic.UnitClass.Archer);

				var counters = BattleLogic.CounterTable.CounterList (targetClass);
				foreach (BattleLogic.UnitClass counter in counters)
				{
					// Entries outside the handled cases become Guardian.
					UnitType ut = UnitType.Guardian;
					switch (counter)
					{
					case BattleLogic.UnitClass.Archer:
						ut = UnitType.Ranged;
						break;
					case BattleLogic.UnitClass.LightCavalry:
						ut = UnitType.LightCavalry;
						break;
					case BattleLogic.UnitClass.Guardian:
						ut = UnitType.Guardian;
						break;
					case BattleLogic.UnitClass.Mage:
						ut = UnitType.Mage;
						break;
					case BattleLogic.UnitClass.Pike:
						ut = UnitType.Pike;
						break;
					case BattleLogic.UnitClass.Boss:
						ut = UnitType.Boss;
						break;
					}

					decimatePresenters.Add(new DecimatePresenter(ut));
				}

				return decimatePresenters;
			}
		}

		public string DecimateTargetsCSV {
			get {
				throw new NotSupportedException ();
			}
		}

		public List<IItemPresenter> Items {
			get { throw new NotSupportedException (); }
		}

		public List<IAbilityPresenter> Abilities {
			get { throw new NotSupportedException (); }
		}

		public IStatsPresenter Stats {
			get { throw new NotSupportedException (); }
		}

		public IStarPromotionPresenter GetStarConfig(int starLevel){ throw new NotSupportedException (); }

		public List<IStarPromotionPresenter> StarLevelConfigs {
			get { throw new NotSupportedException (); }
		}

		public IStarPromotionPresenter CurrentStarConfig {
			get { throw new NotSupportedException (); }
		}

		public IStarPromotionPresenter NextStarConfig {
			get { throw new NotSupportedException (); }
		}

		public void OnRegimentPurchase (string regimentId)
		{
			throw new NotSupportedException ();
		}

		public void OnItemEquip ()
		{
			throw new NotSupportedException ();
		}

		public void ListenPromotion (IRegimentPromotionObserver observer)
		{

		}

		public void UnlistenPromotion (IRegimentPromotionObserver observer)
		{

		}

		public void PromotionFinished ()
		{

		}

		public void StartRecovery ()
		{
			throw new NotSupportedException ();
		}

		public void PartialRecovery ()
		{
			throw new NotSupportedException ();
		}

		public void FullRecovery ()
		{
			throw new NotSupportedException ();
		}

		public void UpgradeStarted (IRegimentPresenter regiment, IRegimentUpgradeSetItemPresenter upgrade)
		{
		}

		public void UpgradeFinished (IRegimentPresenter regiment, IRegimentUpgradeSetItemPresenter upgrade)
		{
		}

		public void UpgradeApplied (IRegimentPresenter regiment)
		{
		}

		#endregion

		/// <summary>
		/// Gets the name of the sprite of the border
		/// </summary>
		/// <returns>The sprite name for level.</returns>
		/// <param name="level">Level.</param>
		public string BorderSpriteForLevel(int level)
		{
			// Passes the given level straight to the template, independent of the stored level.
			return this.regimentTemplate.ArtFrameIdForLevel (level);
		}

		/// <summary>
		/// Gets the rarity name of the sprite border.
		/// </summary>
		/// <returns>The rarity for level.</returns>
		/// <param name="level">Level.</param>
		public string BorderRarityForLevel(int level)
		{
			return this.regimentTemplate.ArtFrameRarityForLevel (level);
		}

        #region RemainingTimeObserver implementation

        public void RemainingTimeChanged()
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
