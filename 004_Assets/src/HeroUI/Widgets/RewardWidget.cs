/*
 * Displays one reward as a child prefab chosen by reward type. ShowReward stores the tooltip
 * manager and the play-sound flag, then calls one Show* method. That method destroys the
 * previously displayed child, instantiates the matching prefab at the local origin and configures
 * it; items, upgrades and resources also pick a sound into _selectedSound. Show is called
 * afterwards to activate the widget, restart its fade-in and play that sound when allowed, so the
 * sound comes from the last reward that picked one. Clicks on upgrade cards and consumables open
 * tooltips through the stored tooltip manager.
 */
using Hero.Models;
using HeroUI;
using HeroUI.Presenter;
using HeroUI.Presenter.Objects;
using HeroUI.Rewards;
using UnityEngine;


using HeroUI.Tooltips;
using System;


namespace HeroUI.Widgets
{
    public class RewardWidget : HeroUIWidget, IWidgetClickObserver<TrainingCardPortraitWidget>
    {
        public ItemRewardWidget _itemRewardWidgetPrefab;
        public AbilitySpriteHandler _abilitySpriteHandlerPrefab;
        public GenericSpriteHandler _genericSpriteHandlerPrefab;
        public BattleView.RegimentRewardPortraitWidget _regimentPortraitPrefab;
        public FeatureSpriteHandler _featureSpriteHandlerPrefab;
        public TrainingCardPortraitWidget _regimentUpgradeHandlerPrefab;
        public ResourceSpriteHandler _resourceSpriteHandlerPrefab;

        [Tooltip("Optional. Falls back to generic if not set")]
        public FlipOverBattleRewardHandler _lootWagonHandlerPrefab;
        [Tooltip("Optional. Falls back to generic if not set")]
        public FlipOverBattleRewardHandler _brigandIslandBronzeHandlerPrefab;
        [Tooltip("Optional. Falls back to generic if not set")]
        public FlipOverBattleRewardHandler _brigandIslandSilverHandlerPrefab;
        [Tooltip("Optional. Falls back to generic if not set")]
        public FlipOverBattleRewardHandler _brigandIslandGoldHandlerPrefab;

        /// <summary>
        /// The rarity sounds are chosen by SelectRewardQualitySound; the Diamonds, Gold and Shards
        /// sounds are chosen by ShowResource.
        /// </summary>
        public AudioClip RarityCommonSound;
        public AudioClip RarityUncommonSound;
        public AudioClip RarityRareSound;
        public AudioClip RarityEpicSound;
        public AudioClip RarityLegendarySound;
        public AudioClip PVPPointsSound;
        public AudioClip ShardsSound;
        public AudioClip DiamondsSound;
        public AudioClip GoldSound;

        /// <summary>
        /// The single reward child currently shown; each Show* method destroys it before creating
        /// its replacement.
        /// </summary>
        protected GameObject _currentDisplayedReward;
        private ITooltipManager _tooltipManager;
        /// <summary>
        /// Set by some Show* methods and played by Show; reward types that pick no sound leave the
        /// earlier value in place.
        /// </summary>
        private AudioClip _selectedSound;
        /// <summary>
        /// Copied from ShowReward's argument and read later in Show.
        /// </summary>
        private bool playSound;

        /// <summary>
        /// Returns false for RewardType.None, silently, and for unknown types, with a warning;
        /// every handled type returns true.
        /// </summary>
        public bool ShowReward(IUnityResourceInstantiator uiFactory, ITooltipManager tooltipManager, Reward reward, bool playSound = false)
        {
            bool foundReward = true;
            this.playSound = playSound;

            _tooltipManager = tooltipManager;
            // Regiment and Item rewards look up their config by reward.Id through GameFlowManager
            // controllers; RewardTable always shows the same chest sprite.
            switch (reward.RewardType)
            {
                case RewardType.Regiment:
                    // The regiment is looked up by reward id and its template by the regiment's
                    // templateId; both are passed on to the portrait.
                    global::Regiment r = GameFlowManager._RegimentsController.GetRegiment(reward.Id);
                    var template = GameFlowManager._RegimentsController.GetRegimentTemplate(r.templateId);
                    ShowUnitPortrait(uiFactory, r, template, tooltipManager, reward.Category);
                    break;
                case RewardType.Feature:
                    ShowFeature(reward.Id, tooltipManager);
                    break;
                case RewardType.RewardTable:
                    ShowGenericSprite("Inv_Chest_0_001");
                    break;
                case RewardType.Item:
                    Item item = GameFlowManager._ItemsController.GetItem(reward.Id);
                    // A fresh item state is built at level 1 from the item config; ShowItem reads
                    // its rarity and id.
                    StatefulItem statefulItem = new StatefulItem(reward.Id, item);
                    statefulItem._Level = 1;
                    ShowItem(statefulItem, tooltipManager, uiFactory, reward.Category);
                    break;
                case RewardType.RegimentUpgrade:
                    ShowRegimentUpgrade(reward.Id, reward.Category);
                    break;
                case RewardType.Resource:
                    // Resource rewards carry their supply type and amount on the reward itself;
                    // they are parented to this transform.
                    var resourcePresenter = new RewardResourcePresenter(reward.SupplyType, reward.Amount);
                    ShowResource(resourcePresenter, tooltipManager, reward.Category, transform);
                    break;
                case RewardType.Consumable:
                    // Consumables get their presenter from the shared view presenter, built from
                    // id and amount.
                    var consumablePresenter = ScreenServices.Instance.ViewPresenter.CreateConsumable(reward.Id, reward.Amount);
                    ShowConsumable(consumablePresenter, reward.Category, transform);
                    break;
                case RewardType.DailyLoginRewardPlaceholder:
                    ShowDailyLoginRewardPlaceholder(reward.Id, transform);
                    break;
                case RewardType.None:
                    foundReward = false;
                    break;
                default:
                    foundReward = false;
                    DebugLog.Warning("Unexpected unlock reward, type {0}", reward.RewardType);
                    break;
            }
            return foundReward;
        }

        /// <summary>
        /// Called by the training card shown in ShowRegimentUpgrade, which registers this widget as
        /// its click observer; no tooltip opens before ShowReward has set a tooltip manager.
        /// </summary>
        public void HandleOnClicked(TrainingCardPortraitWidget widget)
        {
            if (_tooltipManager != null)
            {
                _tooltipManager.CreateTooltipIfNecessary(widget.Upgrade, widget.transform.position, widget.Category);
            }
        }

        void HandleOnClicked(IConsumablePresenter consumable, ConsumableWidget widget)
        {
            if (_tooltipManager != null)
            {
                // There is no category for consumables yet, so we pass null
                _tooltipManager.CreateTooltipIfNecessary(consumable, widget.transform.position);
            }
        }

        public void Show()
        {
            gameObject.SetActive(true);

            // Resetting the tween before enabling it replays the fade from its start on every
            // Show, not only the first.
            TweenAlpha ta = gameObject.GetComponent<TweenAlpha>();
            if (ta != null)
            {
                ta.ResetToBeginning();
                ta.enabled = true;
            }

            // The sound plays only when ShowReward was called with playSound true and a sound has
            // been picked; the other cases only log.
            if (_selectedSound != null)
            {
                if (playSound)
                {
                    NGUITools.PlaySound(_selectedSound);
                    DebugLog.Notice("Sounds enabled for reward");
                }
                else
                {
                    DebugLog.Notice("Sounds not enabled for reward");
                }
            }
            else
            {
                DebugLog.Notice("Sounds: No _selectedSound");
            }
        }

        protected virtual void ShowItem(StatefulItem item, ITooltipManager tooltipManager, IUnityResourceInstantiator uiFactory, string category)
        {
            // A null item shows a generic frame sprite and leaves the sound unchanged.
            if (item == null)
            {
                ShowGenericSprite("Battlefield_Btn_MenuFrameIdle");
                return;
            }

            SelectRewardQualitySound(item._BaseItem._Rarity);
            // Item rewards keep the collider on, show improvements, ignore fusion and use no
            // new-item effect.
            var itemDisplayOptions = new ItemDisplayOptions
            {
                DisableCollider = false,
                KeepImprovementHidden = false,
                ReactToFusion = false,
                NewItem = ItemDisplayOptions.NewItemEffect.NoEffect,
            };

            DestroyCurrentDisplayedReward();
            _currentDisplayedReward = GameLoader.InstantiatePrefabAt(_itemRewardWidgetPrefab.gameObject, Vector3.zero, transform, string.Empty);
            ItemRewardWidget w = _currentDisplayedReward.GetComponent<ItemRewardWidget>();
            // The displayed presenter is fetched again by item id, so from the StatefulItem only
            // its id and base rarity are used here.
            IItemPresenter itemPresenter = GameFlowManager._ViewPresenter.GetRewardItem(item._Id);
            w.Show(tooltipManager, uiFactory, itemPresenter, itemDisplayOptions, category);
        }

        protected virtual void ShowAbility(string abilityID)
        {
            DestroyCurrentDisplayedReward();
            // The handler is created before the ability lookup, so an unknown ability id leaves an
            // unfilled handler displayed.
            _currentDisplayedReward = GameLoader.InstantiatePrefabAt(_abilitySpriteHandlerPrefab.gameObject, Vector3.zero, transform, string.Empty);
            AbilitySpriteHandler asp = _currentDisplayedReward.GetComponent<AbilitySpriteHandler>();
            Ability ability = GameFlowManager._AbilitiesController.GetAbility(abilityID);
            if (ability == null)
            {
                return;
            }

            asp.DisplayAbility(abilityID, ability._ArtPackage);
        }

        protected void SelectRewardQualitySound (string quality)
        {
            // Matching ignores case, e.g. "Epic" becomes "epic" and selects RarityEpicSound; any
            // other quality keeps the previous sound.
            switch (quality.ToLower())
            {
                case "common":
                    _selectedSound = RarityCommonSound;
                    break;
                case "uncommon":
                    _selectedSound = RarityUncommonSound;
                    break;
                case "rare":
                    _selectedSound = RarityRareSound;
                    break;
                case "epic":
                    _selectedSound = RarityEpicSound;
                    break;
                case "legendary":
                    _selectedSound = RarityLegendarySound;
                    break;
                default:
                    break;
            }
        }

        protected virtual void ShowRegimentUpgrade(string regimentUpgradeID, string category)
        {
            GameModel gm = GameFlowManager._Instance.GameModel;
            // The upgrade config may be null; the card prefab is still instantiated, but it is
            // then neither filled nor clickable, and no sound is picked.
            ParsedRegimentUpgrade upgrade = gm.Config.GetUpgradeConfig(regimentUpgradeID);

            DestroyCurrentDisplayedReward();
            if (upgrade != null)
            {
                SelectRewardQualitySound(upgrade.quality);
            }
            _currentDisplayedReward = GameLoader.InstantiatePrefabAt(_regimentUpgradeHandlerPrefab.gameObject, Vector3.zero, transform, string.Empty);
            var tw = _currentDisplayedReward.GetComponent<TrainingCardPortraitWidget>();
            if (upgrade != null)
            {
                var trainingCardDisplayOptions = new TrainingCardDisplayOptions
                {
                    KeepImprovementHidden = true,
                    DisableCollider = false,
                    ShowCounter = false,
                    NewCard = TrainingCardDisplayOptions.NewCardEffect.NoEffect,
                };

                Hero.Controllers.IResourceController resourceController = GameFlowManager._Instance.ResourceController;
                var upgradePresenter = new RewardUpgradePresenter(gm, regimentUpgradeID, resourceController, 1);
                // Decides whether the card's apply-to-any-unit marker is shown, depending on
                // whether any regiment can use this upgrade.
                bool canBeUsed = GameFlowManager._Instance.RegimentUpgradesController.CanUpgradeBeUsedByAnyRegiment(upgrade.id);

                tw.Show(upgradePresenter, trainingCardDisplayOptions, category);
                tw.ApplyToAnyUnitImprovement.gameObject.SetActive(canBeUsed);
                // Registering routes card clicks to HandleOnClicked(TrainingCardPortraitWidget),
                // which opens the tooltip.
                tw.RegisterClickObserver(this);
            }
        }

        protected virtual void ShowResource(IResourcePresenter resource, ITooltipManager tooltipManager, string category, Transform rewardParent)
        {
            DestroyCurrentDisplayedReward();
            // "hardCurrency" picks DiamondsSound, "gold" picks GoldSound, and every other resource
            // type falls back to ShardsSound.
            if (resource.Type == "hardCurrency")
            {
                _selectedSound = DiamondsSound;
            }
            else if (resource.Type == "gold")
            {
                _selectedSound = GoldSound;
            }
            else
            {
                _selectedSound = ShardsSound;
            }
            // Unlike most Show* methods, the parent comes from the caller; ShowReward passes this
            // transform.
            _currentDisplayedReward = GameLoader.InstantiatePrefabAt(_resourceSpriteHandlerPrefab.gameObject, Vector3.zero, rewardParent, string.Empty);
            ResourceSpriteHandler ash = _currentDisplayedReward.GetComponent<ResourceSpriteHandler>();

            ash.UpdateResource(tooltipManager, resource, category);
        }

        protected virtual void ShowGenericSprite(string spriteName)
        {
            DestroyCurrentDisplayedReward();
            _currentDisplayedReward = GameLoader.InstantiatePrefabAt(_genericSpriteHandlerPrefab.gameObject, Vector3.zero, transform, string.Empty);
            GenericSpriteHandler ash = _currentDisplayedReward.GetComponent<GenericSpriteHandler>();

            ash.SetSprite(spriteName);
        }

        protected virtual void ShowUnitPortrait(IUnityResourceInstantiator uiFactory, global::Regiment regiment, RegimentTemplate regimentTemplate, ITooltipManager tooltipManager, string category)
        {
            DestroyCurrentDisplayedReward();
            _currentDisplayedReward = GameLoader.InstantiatePrefabAt(_regimentPortraitPrefab.gameObject, Vector3.zero, transform, string.Empty);
            var widget = _currentDisplayedReward.GetComponent<BattleView.RegimentRewardPortraitWidget>();


            var rewardRegimentPresenter = new RewardRegimentPresenter(regiment, regimentTemplate);

            RegimentDisplayOptions displayOptions = new RegimentDisplayOptions
            {
                DisableCollider = false,
                KeepImprovementHidden = true,
                ProgressBar = false
            };

            // Init hands the tooltip manager to the portrait before Show fills it, and the
            // portrait keeps its collider enabled.
            widget.Init(tooltipManager);
            widget.Show(uiFactory, rewardRegimentPresenter, displayOptions, category);
        }

        protected virtual void ShowFeature(string feature, ITooltipManager tooltipManager)
        {
            DestroyCurrentDisplayedReward();
            _currentDisplayedReward = GameLoader.InstantiatePrefabAt(_featureSpriteHandlerPrefab.gameObject, Vector3.zero, transform, string.Empty);
            FeatureSpriteHandler ash = _currentDisplayedReward.GetComponent<FeatureSpriteHandler>();

            // The feature handler receives the tooltip manager and the feature id and builds its
            // own display from them.
            ash.UpdateFeature(tooltipManager, feature);
        }

        protected virtual void ShowConsumable(IConsumablePresenter consumable, string category, Transform rewardParent)
        {
            DestroyCurrentDisplayedReward();
     
            // The consumable prefab is loaded through ResourcesManager by path, not taken from a
            // serialized field.
            var prefab = ResourcesManager.Instance.Load(LoadingConstants.CONSUMABLE_WIDGET) as GameObject;
            _currentDisplayedReward = GameLoader.InstantiatePrefabAt(prefab, Vector3.zero, rewardParent, string.Empty);
            ConsumableWidget widget = _currentDisplayedReward.GetComponent<ConsumableWidget>();

            var displayOptions = new ConsumableDisplayOptions
            {
                DisableCollider = false,
                AmountDisplayOption = ConsumableAmountDisplayOptions.PlainAmount,
            };
            // The click callback ignores its two arguments and checks _tooltipManager at click
            // time. It opens the tooltip at the widget's position with the reward category.
            widget.Init(consumable, displayOptions, (_, __) =>
            {
                if (_tooltipManager != null)
                {
                    _tooltipManager.CreateTooltipIfNecessary(consumable, widget.transform.position, category);
                }
            });
        }

        protected virtual void ShowDailyLoginRewardPlaceholder(string id, Transform rewardParent)
        {
            DestroyCurrentDisplayedReward();

            // Loaded by path like the consumable prefab and placed under rewardParent.
            var prefab = ResourcesManager.Instance.Load(LoadingConstants.DAILY_LOGIN_REWARD_PLACEHOLDER_WIDGET) as GameObject;
            _currentDisplayedReward = GameLoader.InstantiatePrefabAt(prefab, Vector3.zero, rewardParent, string.Empty);
            var widget = _currentDisplayedReward.GetComponent<DailyLoginRewardPlaceholderWidget>();
            widget.Show(id);
        }

        protected void DestroyCurrentDisplayedReward()
        {
            // Unity destroys the object at the end of the frame; the field keeps the reference
            // until the next Show* method overwrites it.
            if (_currentDisplayedReward != null)
            {
                UnityEngine.Object.Destroy(_currentDisplayedReward);
            }
        }
    }
}
