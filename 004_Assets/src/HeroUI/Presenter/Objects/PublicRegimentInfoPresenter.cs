namespace HeroUI.Presenter.Objects
{
    using System.Collections.Generic;
    using HeroUI.Presenter.Observers;

    /// <summary>
    /// Presenter for PublicRegimentInfo objects.
    /// </summary>
    public partial class PublicRegimentInfoPresenter : IRegimentPresenter
    {
        /// <summary>
        /// Public regiment information.
        /// </summary>
        private PublicRegimentInfo regInfo;

        /// <summary>
        /// The regiment configuration.
        /// </summary>
        private global::Regiment regConfig;

        /// <summary>
        /// The regiment template.
        /// </summary>
        private ParsedRegimentTemplate regTempl;

        /// <summary>
        /// The regiment template model.
        /// </summary>
        private RegimentTemplate _template;

        /// <summary>
        /// Initializes a new instance of the <see cref="HeroUI.Presenter.Objects.PublicRegimentInfoPresenter"/> class.
        /// </summary>
        /// <param name="regInfo">Public regiment information.</param>
        /// <param name="regConf">Regiment configuration.</param>
        /// <param name="regTempl">Regiment template.</param>
        public PublicRegimentInfoPresenter(PublicRegimentInfo regInfo, global::Regiment regConf, ParsedRegimentTemplate regTempl)
        {
            // The template model is not built here. The border methods create it on first use.
            this.regInfo = regInfo;
            this.regConfig = regConf;
            this.regTempl = regTempl;
        }

        #region not supporting

        /// <summary>
        /// Not supported
        /// </summary>
        public IStatsPresenter CompareStatsWithItem(IItemPresenter item)
        {
            // Comparing stats needs the regiment's own stats, which a public regiment lacks, so
            // null is returned.
            return null;
        }

        /// <summary>
        /// Not supported
        /// </summary>
        public IStatsPresenter CompareStatsAfterFusing(IItemPresenter item)
        {
            return null;
        }

        /// <summary>
        /// Not supported
        /// </summary>
        public IStarPromotionPresenter GetStarConfig(int starLevel)
        {
            return null;
        }

        /// <summary>
        /// Another player's regiment raises no recovery, upgrade, promotion, purchase or equip
        /// events, so registering observers does nothing and nothing is kept.
        /// </summary>
        public void ListenRecovery(IRegimentRecoveringObserver observer)
        {
            // Interface only, no operation
        }

        public void UnlistenRecovery(IRegimentRecoveringObserver observer)
        {
            // Interface only, no operation
        }

        public void ListenUpgrade(IRegimentUpgradeObserver observer)
        {
            // Interface only, no operation
        }

        public void UnlistenUpgrade(IRegimentUpgradeObserver observer)
        {
            // Interface only, no operation
        }

        public void ListenPromotion(IRegimentPromotionObserver observer)
        {
            // Interface only, no operation
        }

        public void UnlistenPromotion(IRegimentPromotionObserver observer)
        {
            // Interface only, no operation
        }

        public void RegisterAsPurchaseObserver(IRegimentPurchaseObserver observer)
        {
            // Interface only, no operation
        }

        public void UnregisterAsPurchaseObserver(IRegimentPurchaseObserver observer)
        {
            // Interface only, no operation
        }

        public void RegisterAsEquipObserver(IItemEquipObserver observer)
        {
            // Interface only, no operation
        }

        public void UnregisterAsEquipObserver(IItemEquipObserver observer)
        {
            // Interface only, no operation
        }

        /// <summary>
        /// Every hint about an available improvement, promotion or unlock is false, because none of
        /// these actions apply to another player's regiment.
        /// </summary>
        public bool IsClaimableUpgradeSetAvailable()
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

        public bool IsPromotionAvailableAndAffordable()
        {
            return false;
        }

        public bool IsUnlockableAndAffordable()
        {
            return false;
        }

        /// <summary>
        /// A shown public regiment always counts as unlocked, which matches State being Active.
        /// </summary>
        public bool IsUnlocked()
        {
            return true;
        }

        public bool OnExpedition
        {
            // This is always false, because expedition data is not part of the public info.
            get { return false; }
        }

        #endregion

        #region Equal

        /// <summary>
        /// A public presenter never compares equal to any regiment presenter, itself included.
        /// </summary>
        public bool Equals(IRegimentPresenter other)
        {
            return false;
        }

        #endregion

        #region GeneralInformation

        /// <summary>
        /// The id.
        /// </summary>
        public string Id
        {
            get { return this.regConfig.id; }
        }

        /// <summary>
        /// The file name of regiments for the sprite
        /// </summary>
        public string PortraitIcon
        {
            get { return this.regConfig._PortraitFileName(); }
        }

        /// <summary>
        /// Gets the portrait Atlas path.
        /// </summary>
        /// <value>
        /// The portrait Atlas path.
        /// </value>
        public string PortraitAtlasPath
        {
            get { return NamingConventions.Paths.PortraitAtlasPath(this.regConfig.species); }
        }

        /// <summary>
        /// The file name of the border
        /// </summary>
        public string BorderIcon
        {
            get { return this.BorderSpriteForLevel(this.Level); }
        }

        /// <summary>
        /// Gets the regiment ui atlas.
        /// </summary>
        /// <value>The regiment ui atlas.</value>
        public string RegimentAtlasPath
        {
            get
            {
                return NamingConventions.Paths.RegimentAtlasPath(this.regConfig.species, this.regConfig.unitType, this.regConfig.artHeadId);
            }
        }

        /// <summary>
        /// Get border icon for provided level
        /// </summary>
        /// <returns>The icon name</returns>
        /// <param name="level">Level.</param>
        public string BorderSpriteForLevel(int level)
        {
            // The template is built lazily and shared by BorderSpriteForLevel and
            // BorderRarityForLevel. Whichever runs first creates it.
            if (this._template == null)
            {
                this._template = new RegimentTemplate(this.regTempl);
            }

            return this._template.ArtFrameIdForLevel(level);
        }

        /// <summary>
        /// Border rarity for provided level
        /// </summary>
        /// <param name="level">Level</param>
        /// <returns>The rarity name</returns>
        public string BorderRarityForLevel(int level)
        {
            if (this._template == null)
            {
                this._template = new RegimentTemplate(this.regTempl);
            }

            return this._template.ArtFrameRarityForLevel(level);
        }

        /// <summary>
        /// The border's rarity name
        /// </summary>
        public string BorderRarity
        {
            get
            {
                return this.BorderRarityForLevel(this.Level);
            }
        }

        #endregion
        #region Stack

        /// <summary>
        /// Gets the current stack size.
        /// </summary>
        public int CurrentStackSize
        {
            // The public info carries a single stack size, so the current and recovered sizes are
            // always the same.
            get { return this.regInfo.stackSize; }
        }

        /// <summary>
        /// Gets the recovered stack size.
        /// </summary>
        public int RecoveredStackSize
        {
            get { return this.regInfo.stackSize; }
        }

        #endregion
        #region Progression / Rank

        /// <summary>
        /// The name of the class-unique symbol icon of the regiment.
        /// </summary>
        public string ClassIcon
        {
            get { return NamingConventions.Assets.ClassIcon(this.regConfig.unitType); }
        }

        /// <summary>
        /// Flag that tells whether there is a next rank
        /// </summary>
        public bool HasNextRank
        {
            // Rank data is not available, so a next rank is never reported.
            get { return false; }
        }

        /// <summary>
        /// Checks if the presenter has this rank.
        /// </summary>
        /// <returns><c>true</c>, if rank was hased, <c>false</c> otherwise.</returns>
        /// <param name="rank">Rank.</param>
        public bool HasRank(int rank)
        {
            return false;
        }

        /// <summary>
        /// The level of the regiment.
        /// </summary>
        public int Level
        {
            get { return regInfo.level; }
        }

        /// <summary>
        /// Star Level
        /// </summary>
        public int StarLevel
        {
            // The star level is shown as given, even though the star configs are null.
            get { return regInfo.starLevel; }
        }

        /// <summary>
        /// Whether a next star level exists
        /// </summary>
        public bool HasNextStarLevel
        {
            get
            {
                return false;
            }
        }

        #endregion
        #region Recovery

        /// <summary>
        /// Tells if regiment is currently recovering.
        /// </summary>
        public bool IsRecovering
        {
            // Recovery and forging state are not shared for another player's regiment, so both are
            // always false.
            get { return false; }
        }

        /// <summary>
        /// Tells if regiment is currently receiving new items from an item forge procedure.
        /// </summary>
        public bool IsItemForging
        {
            get { return false; }
        }
        #endregion
        #region Shop

        /// <summary>
        /// The shop item associated with this regiment, if any
        /// </summary>
        public IShopItemPresenter ShopItem
        {
            // There is no shop item or recovery timer, so callers get null.
            get { return null; }
        }

        /// <summary>
        /// The current regiment recovery, if any
        /// </summary>
        public IRecoveringWaitingTimePresenter CurrentRecovery
        {
            get { return null; }
        }
        #endregion

        /// <summary>
        /// Gets the state of the regiment.
        /// </summary>
        /// <value>The state.</value>
        public RegimentState State
        {
            get
            {
                // This is always Active, whatever the public info holds.
                return RegimentState.Active;
            }
        }

        /// <summary>
        /// Gets a list with the progress made in all upgrade sets.
        /// </summary>
        public List<IRegimentUpgradeSetPresenter> UpgradeSets
        {
            // There are no upgrade sets or items. Both return null, not an empty list.
            get { return null; }
        }

        /// <summary>
        /// Gets the items.
        /// </summary>
        /// <value>The items.</value>
        public List<IItemPresenter> Items
        {
            get { return null; }
        }

        #region Observer calls

        /// <summary>
        /// These observer callbacks exist only to satisfy the interface. Nothing registers this
        /// presenter anywhere.
        /// </summary>
        public void UpgradeStarted(IRegimentPresenter regiment, IRegimentUpgradeSetItemPresenter upgrade)
        {
            // Interface only
        }

        public void UpgradeFinished(IRegimentPresenter regiment, IRegimentUpgradeSetItemPresenter upgrade)
        {
            // Interface only
        }

        public void UpgradeApplied(IRegimentPresenter regiment)
        {
            // Interface only
        }

        public void OnRegimentPurchase(string regimentId)
        {
            // Interface only
        }

        public void OnItemEquip()
        {
            // Interface only
        }

        public void StartRecovery()
        {
            // Interface only
        }

        public void PartialRecovery()
        {
            // Interface only
        }

        public void FullRecovery()
        {
            // Interface only
        }

        public void RemainingTimeChanged()
        {
            // Interface only
        }

        #endregion
    }
}
