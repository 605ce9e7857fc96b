/*
 * Implements the regiment presenter and its observer interfaces with no regiment behind it. Every
 * data query and comparison throws NotImplementedException. Every listen, unlisten, register and
 * observer callback returns without doing anything. OnExpedition is the only data member that
 * answers, and it always returns false. All members are virtual, so a subclass can override only
 * the queries it needs and inherit the silent observer handling for the rest.
 */
using System;
using System.Collections.Generic;


using BattleLogic.Units;

using HeroUI.Presenter.Objects;
using HeroUI.Presenter.Observers;

namespace HeroUI.Presenter.Objects
{
    /// <summary>
    /// Holds no fields, so two instances differ only by reference and no member depends on
    /// construction arguments or call order.
    /// </summary>
    public class EmptyRegimentPresenter : IRegimentPresenter, IWaitingTimeObserver, IRegimentPurchaseObserver, IRegimentRecoveringObserver, IItemEquipObserver, IRegimentUpgradeObserver
    {
        #region IRegimentPresenter implementation
		/// <summary>
		/// Throws for any item, including null, so a caller gets an exception here instead of a
		/// comparison.
		/// </summary>
		public virtual IStatsPresenter CompareStatsWithItem (IItemPresenter item)
		{
			throw new NotImplementedException ();
		}
		/// <summary>
		/// Behaves like CompareStatsWithItem: a fusing preview cannot be produced from this base
		/// and only a subclass override returns one.
		/// </summary>
		public virtual IStatsPresenter CompareStatsAfterFusing (IItemPresenter item)
		{
			throw new NotImplementedException ();
		}
		/// <summary>
		/// Throws for every star level, including out-of-range ones, where RegimentPresenter
		/// returns null.
		/// </summary>
		public virtual IStarPromotionPresenter GetStarConfig (int starLevel)
        {
            throw new NotImplementedException ();
        }
		/// <summary>
		/// Keeps no reference to the observer, so it never receives StartRecovery, PartialRecovery
		/// or FullRecovery from this object.
		/// </summary>
		public virtual void ListenRecovery (IRegimentRecoveringObserver observer)
		{
            //do nothing
		}
		/// <summary>
		/// Has nothing to remove because ListenRecovery stored nothing; calling it without a prior
		/// listen is harmless.
		/// </summary>
		public virtual void UnlistenRecovery (IRegimentRecoveringObserver observer)
		{
            //do nothing
		}
		/// <summary>
		/// Drops the observer and never registers with a presenter source, so no upgrade callbacks
		/// will reach it through this object.
		/// </summary>
		public virtual void ListenUpgrade (IRegimentUpgradeObserver observer)
		{
            //do nothing
		}
		public virtual void UnlistenUpgrade (IRegimentUpgradeObserver observer)
		{
            //do nothing
		}
		/// <summary>
		/// Promotion listening is likewise ignored, and because no observer is ever added,
		/// UnlistenPromotion has nothing to undo.
		/// </summary>
		public virtual void ListenPromotion (IRegimentPromotionObserver observer)
		{
            //do nothing
		}
		public virtual void UnlistenPromotion (IRegimentPromotionObserver observer)
		{
            //do nothing
		}
		/// <summary>
		/// Purchase and equip registrations are ignored in the same way, so these pairs can be
		/// called in any order or any number of times.
		/// </summary>
		public virtual void RegisterAsPurchaseObserver (IRegimentPurchaseObserver observer)
		{
            //do nothing
		}
		public virtual void UnregisterAsPurchaseObserver (IRegimentPurchaseObserver observer)
		{
            //do nothing
		}
		public virtual void RegisterAsEquipObserver (IItemEquipObserver observer)
		{
            //do nothing
		}
		public virtual void UnregisterAsEquipObserver (IItemEquipObserver observer)
		{
            //do nothing
		}
		/// <summary>
		/// Each availability check throws rather than returning false, so code that polls these
		/// over a list containing this type receives an exception instead of a no.
		/// </summary>
		public virtual bool IsClaimableUpgradeSetAvailable ()
		{
			throw new NotImplementedException ();
		}
		public virtual bool IsItemImprovementAvailable ()
		{
			throw new NotImplementedException ();
		}
		public virtual bool IsItemImprovementAvailable (Slot slot)
		{
			throw new NotImplementedException ();
		}
		public virtual bool IsUpgradeImprovementAvailable ()
		{
			throw new NotImplementedException ();
		}
		public virtual bool IsUpgradeImprovementAvailableFromAmount (int amount)
		{
			throw new NotImplementedException ();
		}
		public virtual bool IsPromotionAvailableAndAffordable ()
		{
			throw new NotImplementedException ();
		}
		public virtual bool IsUnlockableAndAffordable ()
		{
			throw new NotImplementedException ();
		}
		public virtual bool IsUnlocked ()
		{
			throw new NotImplementedException ();
		}
		/// <summary>
		/// Throws for any argument, including this same instance; object.Equals(object) is not
		/// overridden here and keeps reference equality.
		/// </summary>
		public virtual bool Equals (IRegimentPresenter other)
		{
			throw new NotImplementedException ();
		}
		/// <summary>
		/// Identity, naming and art strings all throw, since there is no regiment id or template to
		/// derive them from.
		/// </summary>
		public virtual string Id {
			get {
				throw new NotImplementedException ();
			}
		}
		public virtual string Name {
			get {
				throw new NotImplementedException ();
			}
		}
		public virtual string Description {
			get {
				throw new NotImplementedException ();
			}
		}
		public virtual string ClassName {
			get {
				throw new NotImplementedException ();
			}
		}
		public virtual string Narrative {
			get {
				throw new NotImplementedException ();
			}
		}
		public virtual string PortraitIcon {
			get {
				throw new NotImplementedException ();
			}
		}
		public virtual string PortraitAtlasPath {
			get {
				throw new NotImplementedException ();
			}
		}
		public virtual string SpeciesName {
			get {
				throw new NotImplementedException ();
			}
		}
		public virtual string BorderIcon {
			get {
				throw new NotImplementedException ();
			}
		}
		public virtual string RegimentAtlasPath {
			get {
				throw new NotImplementedException ();
			}
		}
		public virtual string BorderRarity {
			get {
				throw new NotImplementedException ();
			}
		}
		/// <summary>
		/// Stack sizes throw, so totals such as soldiers to recover cannot be summed over this type
		/// unless a subclass supplies them.
		/// </summary>
		public virtual int CurrentStackSize {
			get {
				throw new NotImplementedException ();
			}
		}
		public virtual int RecoveredStackSize {
			get {
				throw new NotImplementedException ();
			}
		}
		public virtual MovementType MovementType {
			get {
				throw new NotImplementedException ();
			}
		}
		public virtual string ClassIcon {
			get {
				throw new NotImplementedException ();
			}
		}
		public virtual string DamageType {
			get {
				throw new NotImplementedException ();
			}
		}
		public virtual string RankName {
			get {
				throw new NotImplementedException ();
			}
		}
		public virtual bool HasNextRank {
			get {
				throw new NotImplementedException ();
			}
		}
		public virtual string SpeciesClassHash {
			get {
				throw new NotImplementedException ();
			}
		}
		public virtual int CurrentXP {
			get {
				throw new NotImplementedException ();
			}
		}
		public virtual int MaxLevelXP {
			get {
				throw new NotImplementedException ();
			}
		}
		public virtual bool HasRank (int rank)
		{
			throw new NotImplementedException ();
		}
		public virtual int MaxLevelXPFor (int level)
		{
			throw new NotImplementedException ();
		}
		public virtual string BorderSpriteForLevel (int level)
		{
			throw new NotImplementedException ();
		}
		public virtual string BorderRarityForLevel (int level)
		{
			throw new NotImplementedException ();
		}
		public virtual string LocalizedRankNameForLevel (int level)
		{
			throw new NotImplementedException ();
		}
		/// <summary>
		/// Level, star and sorting values throw as well; sorting by SortId over a list containing
		/// this type will raise the exception.
		/// </summary>
		public virtual int Level {
			get {
				throw new NotImplementedException ();
			}
		}
		public virtual int StarLevel {
			get {
				throw new NotImplementedException ();
			}
		}
		public virtual bool HasNextStarLevel {
			get {
				throw new NotImplementedException ();
			}
		}
		public virtual int SortId {
			get {
				throw new NotImplementedException ();
			}
		}
		public virtual string XPProgressString {
			get {
				throw new NotImplementedException ();
			}
		}
		public virtual double RegimentScore {
			get {
				throw new NotImplementedException ();
			}
		}
		public virtual bool IsRecovering {
			get {
				throw new NotImplementedException ();
			}
		}
		public virtual bool IsItemForging {
			get {
				throw new NotImplementedException ();
			}
		}
		public virtual IShopItemPresenter ShopItem {
			get {
				throw new NotImplementedException ();
			}
		}
		public virtual IRecoveringWaitingTimePresenter CurrentRecovery {
			get {
				throw new NotImplementedException ();
			}
		}
		public virtual RegimentState State {
			get {
				throw new NotImplementedException ();
			}
		}
		public virtual float LevelProgress {
			get {
				throw new NotImplementedException ();
			}
		}
		/// <summary>
		/// Collection-valued members throw instead of returning empty lists.
		/// </summary>
		public virtual List<IRegimentUpgradeSetPresenter> UpgradeSets {
			get {
				throw new NotImplementedException ();
			}
		}
		public virtual List<IDecimatePresenter> DecimateTargets {
			get {
				throw new NotImplementedException ();
			}
		}
		public virtual string DecimateTargetsCSV {
			get {
				throw new NotImplementedException ();
			}
		}
		public virtual List<IItemPresenter> Items {
			get {
				throw new NotImplementedException ();
			}
		}
		public virtual List<IAbilityPresenter> Abilities {
			get {
				throw new NotImplementedException ();
			}
		}
		public virtual IStatsPresenter Stats {
			get {
				throw new NotImplementedException ();
			}
		}
		public virtual List<IStarPromotionPresenter> StarLevelConfigs {
			get {
				throw new NotImplementedException ();
			}
		}
		public virtual IStarPromotionPresenter CurrentStarConfig {
			get {
				throw new NotImplementedException ();
			}
		}
		public virtual IStarPromotionPresenter NextStarConfig {
			get {
				throw new NotImplementedException ();
			}
		}

        /// <summary>
        /// Upgrade callbacks are accepted and ignored, so registering this as an upgrade observer
        /// is silent.
        /// </summary>
        public virtual void UpgradeStarted(IRegimentPresenter regiment, IRegimentUpgradeSetItemPresenter upgrade)
        {
            // do nothing here
        }

        public virtual void UpgradeFinished(IRegimentPresenter regiment, IRegimentUpgradeSetItemPresenter upgrade)
        {
            // do nothing here
        }

        public virtual void UpgradeApplied(IRegimentPresenter regiment)
        {
            // do nothing here
        }

        /// <summary>
        /// The purchased regiment id is ignored; nothing is relayed.
        /// </summary>
        public virtual void OnRegimentPurchase(string regimentId)
        {
            // do nothing for this
        }


        /// <summary>
        /// Equip notifications end here without reaching any listener.
        /// </summary>
        public virtual void OnItemEquip()
        {
            // do nothing for this
        }
        #endregion

        #region IWaitingTimeObserver implementation
        /// <summary>
        /// Waiting-time callbacks do nothing, which matches ListenRecovery keeping no observers to
        /// forward them to.
        /// </summary>
        public virtual void StartRecovery()
        {
            // do nothing here
        }

        public virtual void PartialRecovery()
        {
            // do nothing here
        }

        public virtual void FullRecovery()
        {
            // do nothing here
        }

        public virtual void RemainingTimeChanged()
        {
            // do nothing here
        }
        #endregion

        #region ExpeditionSquad
        /// <summary>
        /// The one data member that answers: it always reports false, and it is not part of the
        /// IRegimentPresenter region.
        /// </summary>
        public virtual bool OnExpedition { get { return false; } }
        #endregion
    }
}
