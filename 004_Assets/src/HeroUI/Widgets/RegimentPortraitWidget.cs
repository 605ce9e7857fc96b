/*
 * Draws a regiment's portrait tile and keeps it current. The tile shows the portrait, class icon,
 * rarity border, stack size, star rating, and state overlays for locked, unlockable, recovering or
 * on-expedition regiments. It also shows an improvement badge and shard progress. Show unhooks the
 * previous regiment, resets the cached visual state and calls ShowWithOptions. That method draws
 * everything through Init and Refresh, then hooks observers on the regiment, and optionally on
 * gold, whose callbacks re-run Refresh or parts of it. Sprite names, atlas path, border, stack
 * size and state are cached so unchanged values are not reassigned or reloaded. Virtual getters
 * supply the displayed data so subclasses can draw from other sources.
 */
using HeroUI.Presenter;
using HeroUI.Presenter.Objects;
using HeroUI.Presenter.Observers;
using UnityEngine;

namespace HeroUI.Widgets
{
    public class RegimentPortraitWidget : UIWidget<RegimentPortraitWidget>, IUserResourceChangeObserver,
        IWaitingTimeObserver, IRegimentRecoveringObserver, IItemEquipObserver, IRegimentUpgradeObserver,
        IRegimentPromotionObserver
    {
        /// <summary>
        /// Star i is active when i is less than the star level. For example, level 3 with five
        /// objects shows the first three.
        /// </summary>
        public GameObject[] starRatings;
        public GameObject selectedState;
        public GameObject lockedState;
        public GameObject unlockableState;
        public GameObject recoveringState;
        public GameObject OnExpeditionState;
        public GameObject UnitInfoState;
        public GameObject ShardInfoState;

        public UISprite portraitSprite;
        public UISprite portraitSpriteDark;
        public UISprite portraitSpriteDisabled;
        public UISprite classSprite;
        public UISprite borderSprite;
        public UILabel amountLabel;
        public UISprite DisabledSprite;
        public UISprite Improvement;
        public UISprite SelectedBackgroundSprite;
        public UISprite BackgroundSprite;
        public Collider Collider;

        public UITweener TweenSelected;

        public UILabel ShardsLabel;
        public UIProgressBar ShardsProgress;
        public UISprite PromoteAvailable;

        /// <summary>
        /// Hide calls into this widget without a null check, so it must be assigned.
        /// </summary>
        public WaitingProgressWidget WaitingProgressWidget;

        /// <summary>
        /// Set by Show. Hook and Unhook register and unregister observers on whichever regiment
        /// this holds, so it must only be replaced after Unhook.
        /// </summary>
        public IRegimentPresenter Regiment { get; private set; }

        protected IViewPresenter _viewPresenter;

        /// <summary>
        /// Set only by Hook when RefreshOnGoldChange is on. Unhook uses it to stop listening for
        /// gold changes.
        /// </summary>
        protected IUserResourcePresenter _userResource;

        RegimentDisplayOptions _displayOptions;

        #region Caching state

        /// <summary>
        /// The caches start as null, -1 and none, so the first draw writes every value. After that,
        /// a setter writes only when the new value differs from the cached one.
        /// </summary>
        string _portraitSprite;
        string _loadedAtlas;
        string _classSprite;
        string _colorRarity;
        string _icon;
        int _stackSize = -1;
        private RegimentVisualState _state = RegimentVisualState.none;

        #endregion

        protected override void OnDestroy()
        {
            base.OnDestroy();
            Unhook();
        }

        public void Show(IRegimentPresenter regiment, RegimentDisplayOptions displayOptions, bool init=false)
        {
            // Unhooks before Regiment changes so observers registered on the old regiment are
            // removed from it.
            Unhook();
            Regiment = regiment;
            // Resetting to none makes SetState reapply every overlay, even when the new regiment
            // has the same state as the old one.
            _state = RegimentVisualState.none;
            ShowWithOptions(displayOptions, false);
        }

        protected void ShowWithOptions(RegimentDisplayOptions displayOptions, bool init = false)
        {
            _displayOptions = displayOptions;
            // The badge starts hidden, and Refresh shows it again if an improvement is available.
            Improvement.gameObject.SetActive(false);

            Init();
            Refresh();
            UpdateShardProgress();

            // With init set, the tile is drawn but not hooked, so it will not react to later
            // recovery, equip, upgrade, promotion or gold events.
            if (!init)
            {
                Hook();
            }

            Collider.enabled = !displayOptions.DisableCollider;
        }

        protected virtual RegimentVisualState GetVisualStateOfRegiment(IRegimentPresenter regiment)
        {
            // The checks run in priority order. A regiment that is both recovering and on an
            // expedition shows as Recovering. A locked one shows as Unlockable only when it can be
            // unlocked and afforded.
            if (regiment.IsRecovering)
            {
                return RegimentVisualState.Recovering;
            }

            if (regiment.OnExpedition)
            {
                return RegimentVisualState.OnExpedition;
            }

            if (regiment.State == RegimentState.Locked)
            {
                if (Regiment.IsUnlockableAndAffordable())
                {
                    return RegimentVisualState.Unlockable;
                }
                return RegimentVisualState.Locked;
            }
            return RegimentVisualState.Active;
        }

        private void UpdateImprovementIndicator()
        {
            if (_displayOptions.KeepImprovementHidden)
            {
                ShowImprovement(false);
                return;
            }

            // For an unlocked regiment, each improvement kind enabled in the ImprovementType flags
            // is checked and the results are ORed. Once one is true, the later presenter checks
            // are skipped by short-circuiting. For example, with flags Item|Promotion, no item
            // improvement and an affordable promotion, the badge shows and Upgrade is never
            // checked. A locked regiment shows the badge only when it is unlockable and
            // affordable.
            bool isImprovementAvailable = false;
            if (Regiment.IsUnlocked())
            {
                if ((_displayOptions.ImprovementType & RegimentImprovementType.Item) == RegimentImprovementType.Item)
                {
                    isImprovementAvailable = isImprovementAvailable || Regiment.IsItemImprovementAvailable();
                }
                if ((_displayOptions.ImprovementType & RegimentImprovementType.Upgrade) == RegimentImprovementType.Upgrade)
                {
                    isImprovementAvailable = isImprovementAvailable || Regiment.IsUpgradeImprovementAvailable();
                }
                if ((_displayOptions.ImprovementType & RegimentImprovementType.Promotion) == RegimentImprovementType.Promotion)
                {
                    isImprovementAvailable = isImprovementAvailable || Regiment.IsPromotionAvailableAndAffordable();
                }
            }
            else if (Regiment.IsUnlockableAndAffordable())
            {
                isImprovementAvailable = true;
            }
            ShowImprovement(isImprovementAvailable);
        }

        /// <summary>
        /// Mirrors UpdateImprovementIndicator, except the upgrade check uses the gold amount
        /// delivered by ResourceChanged. Any rule change must be made in both methods.
        /// </summary>
        private void UpdateImprovementIndicatorFromResourceChange(int amount)
        {
            if (_displayOptions.KeepImprovementHidden)
            {
                ShowImprovement(false);
                return;
            }

            bool isImprovementAvailable = false;
            if (Regiment.IsUnlocked())
            {
                if ((_displayOptions.ImprovementType & RegimentImprovementType.Item) == RegimentImprovementType.Item)
                {
                    isImprovementAvailable = isImprovementAvailable || Regiment.IsItemImprovementAvailable();
                }
                if ((_displayOptions.ImprovementType & RegimentImprovementType.Upgrade) == RegimentImprovementType.Upgrade)
                {
                    isImprovementAvailable = isImprovementAvailable || Regiment.IsUpgradeImprovementAvailableFromAmount(amount);
                }
                if ((_displayOptions.ImprovementType & RegimentImprovementType.Promotion) == RegimentImprovementType.Promotion)
                {
                    isImprovementAvailable = isImprovementAvailable || Regiment.IsPromotionAvailableAndAffordable();
                }
            }
            else if (Regiment.IsUnlockableAndAffordable())
            {
                isImprovementAvailable = true;
            }
            ShowImprovement(isImprovementAvailable);
        }

        /// <summary>
        /// Subclasses override these getters to draw the tile from data other than Regiment. Init,
        /// Refresh, SetDisabled and SetState read them.
        /// </summary>
        protected virtual string GetGreyRegimentPortraitAtlasPath
        {
            get { return NamingConventions.Assets.GetGrey(Regiment.PortraitAtlasPath); }
        }

        protected virtual string GetRegimentAtlasPath
        {
            get { return Regiment.PortraitAtlasPath; }
        }

        protected virtual string GetRegimentPortraitIcon
        {
            get { return Regiment.PortraitIcon; }
        }

        protected virtual string GetRegimentClassIcon
        {
            get { return Regiment.ClassIcon; }
        }

        protected virtual string GetRegimentBorderRarity
        {
            get { return Regiment.BorderRarity; }
        }

        protected virtual string GetRegimentBorderIcon
        {
            get { return Regiment.BorderIcon; }
        }

        protected virtual int GetRegimenStackSize
        {
            get
            {
                return Regiment.CurrentStackSize;
            }
        }

        protected virtual int GetRegimenStarLevel
        {
            get
            {
                return Regiment.StarLevel;
            }
        }

        void Init()
        {
            // Each piece is reassigned only when its value differs from the cache, which avoids
            // repeated atlas loads.
            var newPortraitSprite = GetRegimentPortraitIcon;
            if (_portraitSprite == null || _portraitSprite != newPortraitSprite)
            {
                _portraitSprite = newPortraitSprite;
                portraitSprite.spriteName = newPortraitSprite;
            }

            string atlasPath = GetRegimentAtlasPath;
            if (_loadedAtlas == null || _loadedAtlas != atlasPath)
            {
                _loadedAtlas = atlasPath;
                // The atlas is loaded through ResourcesManager only when the path changes.
                portraitSprite.atlas = ResourcesManager.Instance.Load<UIAtlas>(atlasPath);
            }

            var newClassSprite = GetRegimentClassIcon;
            if (_classSprite == null || _classSprite != newClassSprite)
            {
                _classSprite = newClassSprite;
                classSprite.spriteName = newClassSprite;
            }

            // ChangeBorder keeps its own caches for the icon and the rarity color.
            ChangeBorder(GetRegimentBorderRarity, GetRegimentBorderIcon);
        }

        public void ChangeBorder(string rarity, string icon)
        {
            if (_icon == null || _icon != icon)
            {
                _icon = icon;
                borderSprite.spriteName = icon;
            }

            if (_colorRarity == null || rarity != _colorRarity)
            {
                _colorRarity = rarity;
                // The rarity is mapped to an integer color code and converted to an NGUI color for
                // the border tint.
                borderSprite.color = NGUIMath.IntToColor(NamingConventions.Assets.RarityColorCode(rarity));
            }
        }

        /// <summary>
        /// Updates state, stack size, stars, badge and the shard-or-unit info toggle. Portrait,
        /// class icon and border are only set by Init, so Refresh does not change them.
        /// </summary>
        public void Refresh()
        {
            SetState(GetVisualStateOfRegiment(Regiment));
            RefreshStackSize();
            SetStarRating(GetRegimenStarLevel);
            UpdateImprovementIndicator();
            UpdateShardProgressIndicator();
        }

        private void RefreshStackSize()
        {
            if (_displayOptions.HideRecovering)
            {
                // SetStackSize may color the label orange, but the line below then resets it to
                // white. With HideRecovering on, the recovered count is shown in white.
                SetStackSize(Regiment.RecoveredStackSize);
                if (amountLabel != null)
                {
                    amountLabel.color = new Color(1.0f, 1.0f, 1.0f);
                }
            }
            else
            {
                SetStackSize(GetRegimenStackSize);
            }
        }

        public void SetStackSize(int stackSize)
        {
            // Skips work when the number is unchanged, so the color is recomputed only when the
            // count changes.
            if (amountLabel != null && _stackSize != stackSize)
            {
                _stackSize = stackSize;
                amountLabel.text = LocalizationManager.GetLocalizedStringWithFormat(NamingConventions.Localization.UnitAmountLabel(), stackSize.ToString());

                // Orange marks a regiment below its recovered size. For example, 8 current against
                // 10 recovered shows "8" in orange.
                if (Regiment != null && Regiment.CurrentStackSize != Regiment.RecoveredStackSize)
                {
                    Color orangeColor = new Color(0.8980392f, 0.3019608f, 0.0f);
                    amountLabel.color = orangeColor;
                }
                else
                {
                    amountLabel.color = new Color(1.0f, 1.0f, 1.0f);
                }
            }
        }

        public void UpdateShardProgress()
        {
            // Runs only when shard progress is enabled and the regiment, label and bar are
            // present. Refresh does not call this, so ShowWithOptions and PromotionFinished call
            // it directly.
            if (_displayOptions.ShowShardProgress && Regiment != null && ShardsLabel != null && ShardsProgress != null)
            {
                float currentShards, shardsForNextPromotion;
                IUserResourcePresenter promotionsResource;
                bool hasEnoughResources;
                // PromoteButtonWidget.GetShardProgress supplies the label text, the current shard
                // value for the bar, and whether enough resources exist for the promote marker.
                string labelText = PromoteButtonWidget.GetShardProgress(Regiment, ScreenServices.Instance.ViewPresenter, out currentShards, out shardsForNextPromotion, out promotionsResource, out hasEnoughResources);
                ShardsLabel.text = labelText;
                ShardsProgress.value = currentShards;
                PromoteAvailable.gameObject.SetActive(hasEnoughResources);
            }
        }

        private void UpdateShardProgressIndicator()
        {
            if (ShardInfoState != null && UnitInfoState != null)
            {
                // Shard info replaces unit info only while the option is on and the regiment has a
                // next star level, so a regiment at its top star level shows unit info.
                bool showShards = _displayOptions.ShowShardProgress && Regiment.HasNextStarLevel;
                ShardInfoState.SetActive(showShards);
                UnitInfoState.SetActive(!showShards);
            }
        }

        void SetStarRating(int starLevel)
        {
            // Unity's overloaded equality reports a destroyed widget as null. A callback that
            // arrives after destruction then logs a warning instead of touching destroyed objects.
            if (this != null && starRatings != null)
            {
                for (int i = 0; i < starRatings.Length; i++)
                {
                    if (starRatings[i] != null)
                    {
                        starRatings[i].SetActive(i < starLevel);
                    }
                    else
                    {
                        DebugLog.SilentWarning("No StarRating GameObject for index {0}", i);
                    }
                }
            }
            else if (this == null)
            {
                DebugLog.SilentWarning("Tried to SetStarRating on destroyed RegimentPortraitWidget");
            }
        }

        public void Hide()
        {
            // Stops observer callbacks, then hides the badge and the waiting indicator.
            Unhook();
            Improvement.gameObject.SetActive(false);
            WaitingProgressWidget.HideWaiting();
        }

        void Hook()
        {
            // Unhooking first means calling Hook again never registers this widget twice.
            Unhook();
            if (Regiment != null)
            {
                Regiment.ListenRecovery(this);
                Regiment.RegisterAsEquipObserver(this);
                Regiment.ListenUpgrade(this);
                Regiment.ListenPromotion(this);

                if (_displayOptions.RefreshOnGoldChange)
                {
                    // Gold is watched only when RefreshOnGoldChange is on. ResourceChanged then
                    // re-evaluates the badge with the new amount.
                    _userResource = GameFlowManager._ViewPresenter.GetPlayerResource("gold");
                    _userResource.ListenChange(this);
                }
            }
        }

        void Unhook()
        {
            if (Regiment != null)
            {
                Regiment.UnlistenRecovery(this);
                Regiment.UnregisterAsEquipObserver(this);
                Regiment.UnlistenUpgrade(this);
                Regiment.UnlistenPromotion(this);
                if (_userResource != null)
                {
                    _userResource.UnlistenChange(this);
                }
            }
            ClearObservers();
        }

        public void Select()
        {
            if (selectedState != null)
            {
                selectedState.SetActive(true);
            }

            if(TweenSelected != null)
            {
                TweenSelected.PlayForward();
            }
        }

        public void Deselect()
        {
            if (selectedState != null)
            {
                selectedState.SetActive(false);
            }

            if (TweenSelected != null)
            {
                // Rewinds the selection tween and disables it so it is not left running or at its
                // end pose.
                TweenSelected.ResetToForwardBeginning();
                TweenSelected.enabled = false;
            }
        }

        public void Disable()
        {
            SetDisabled(true);
        }

        public void Enable()
        {
            SetDisabled(false);
        }

        void SetDisabled(bool disabled)
        {
            // Disabling shows the overlay and loads the grey portrait into the disabled sprite.
            // Enabling only hides the overlay.
            DisabledSprite.gameObject.SetActive(disabled);
            if (disabled && portraitSpriteDisabled != null)
            {
                portraitSpriteDisabled.spriteName = GetRegimentPortraitIcon;
                portraitSpriteDisabled.atlas = ResourcesManager.Instance.Load<UIAtlas>(GetGreyRegimentPortraitAtlasPath);
            }
        }

        public void SetState(RegimentVisualState state)
        {
            // Does nothing when the state is unchanged. This is why Show resets _state to none.
            if (_state != state)
            {
                _state = state;

                if (lockedState != null)
                {
                    lockedState.SetActive(state == RegimentVisualState.Locked);
                    // The dark portrait is filled with the grey atlas only for Locked, and only
                    // when lockedState is assigned.
                    if (portraitSpriteDark != null && state == RegimentVisualState.Locked)
                    {
                        portraitSpriteDark.spriteName = GetRegimentPortraitIcon;
                        portraitSpriteDark.atlas = ResourcesManager.Instance.Load<UIAtlas>(GetGreyRegimentPortraitAtlasPath);
                    }
                }
                
                if (unlockableState != null)
                {
                    unlockableState.SetActive(state == RegimentVisualState.Unlockable);
                }

                if (recoveringState != null)
                {
                    // The recovering overlay stays hidden while HideRecovering is on.
                    recoveringState.SetActive(state == RegimentVisualState.Recovering && !_displayOptions.HideRecovering);
                }

                if (OnExpeditionState != null)
                {
                    OnExpeditionState.SetActive(state == RegimentVisualState.OnExpedition);
                }
            }
        }

        public void OnItemEquip()
        {
            UpdateImprovementIndicator();
        }

        public void ShowImprovement(bool doShow)
        {
            // While KeepImprovementHidden is on, the badge is left untouched. It was already
            // hidden by ShowWithOptions.
            if (Improvement != null && !_displayOptions.KeepImprovementHidden)
            {
                Improvement.gameObject.SetActive(doShow);
            }
        }

        public void SetPortraitFlipping(UIBasicSprite.Flip flip)
        {
            portraitSprite.flip = flip;
        }

        public void SetBackgroundSprite(string spriteName, UIAtlas atlas = null)
        {
            BackgroundSprite.spriteName = spriteName;
            if (atlas != null)
            {
                BackgroundSprite.atlas = atlas;
            }
        }

        public void SetSelectedBackgroundSprite(string spriteName)
        {
            SelectedBackgroundSprite.spriteName = spriteName;
        }

        /// <summary>
        /// Starting and finishing recovery can change both state and count, so the whole tile is
        /// refreshed. Partial recovery changes only the count.
        /// </summary>
        public void StartRecovery()
        {
            Refresh();
        }

        public void PartialRecovery()
        {
            RefreshStackSize();
        }

        public void FullRecovery()
        {
            Refresh();
        }

        /// <summary>
        /// The observer interfaces require these callbacks. Waiting-time and upgrade events change
        /// nothing on this tile.
        /// </summary>
        public void RemainingTimeChanged()
        {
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

        public void PromotionFinished(IRegimentPresenter regiment)
        {
            // Refresh to also update shard progress
            Refresh();
            // Refresh only toggles the shard and unit info objects. The shard label, bar and
            // promote marker are filled here.
            UpdateShardProgress();
        }

        public void ResourceChanged(int amount)
        {
            // Called only while hooked to gold, which requires RefreshOnGoldChange.
            UpdateImprovementIndicatorFromResourceChange(amount);
        }

        public void ResourceGranted(Vector3? origin)
        {
        }
    }
}
