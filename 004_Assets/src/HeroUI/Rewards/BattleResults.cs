/*
 * Runs the battle results screen: the headline, the regiment portraits with XP gains and
 * level-ups, then the rewards and the confirm buttons. Load hides the screen and builds the shared
 * tooltip pool and manager. Show derives per-unit XP from the battle info and hands off to
 * ShowSimple, which creates every portrait and queues timed visual steps in a fixed order. Rewards
 * arrive separately through OnRewardsReceived, before or after the animation, and a coroutine
 * holds the last part of the sequence until they do. OnConfirm, or Escape once the buttons are
 * showing, returns to the world map and destroys the screen.
 */
using BattleLogic;
using BattleView;
using Hero.Tracking;
using HeroLinq;
using HeroUI.Rewards;
using HeroUI.Tooltips;
using HeroUI.Widgets;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace HeroUI.Rewards
{
    /// <summary>
    /// Contract shared by results screens: Load once to prepare, Show with the battle outcome, and
    /// OnRewardsReceived whenever the rewards arrive.
    /// </summary>
    public abstract class ABattleResultScreen : MonoBehaviour, IBattleResultScreen
    {
        public abstract void Load();
        public abstract void Show(BattleResultsInfo info, TimerController timerController, Action OnFinish);
        public abstract void OnRewardsReceived(IEnumerable<Reward> rewards);
    }

    /// <summary>
    /// Shows what happened in a battle.
    /// </summary>
    public class BattleResults : ABattleResultScreen
    {
        public UILabel LabelWin;
        public UILabel LabelLose;
        public GameObject PivotPortraitVictory;
        public GameObject PivotPortraitDefeat;
        public UIGrid RewardsGrid; // In package end, the screen that shows what do the player get after win a battle. LootWagon, CrushingVictory are on this UI grid
        public UIButton VictoryButton;
        public UIButton DefeatButton;
        public GameObject RewardsTitleContainer;
        public GameObject VictoryWidget;
        public GameObject DefeatWidget;
        public GameObject Victory;
        public GameObject Crushing;
        public GameObject Defeat;
        public GameObject Retreat;

        public GameObject BattlePortraitPrototype;

        private TimerController _timer;

        /// <summary>
        /// Steps are gathered in three lists so StartAnimations can queue all portraits first, then
        /// all level-ups, then rewards, whatever the regiment order.
        /// </summary>
        private List<IVisualStep> _unitSteps = new List<IVisualStep>();
        private List<IVisualStep> _levelupSteps = new List<IVisualStep>();
        private List<IVisualStep> _rewardsSteps = new List<IVisualStep>();
        /// <summary>
        /// Stays null until OnRewardsReceived; addRewardStepsOnReceive and the Escape handler both
        /// wait on it.
        /// </summary>
        private IEnumerable<Reward> _rewards;

        /// <summary>
        /// The single sequence every step is appended to; ShowSimple creates a fresh one on each
        /// call.
        /// </summary>
        private VisualSteps _steps;

        private ITooltipPool _tooltipPool;
        private BaseTooltipManager _tooltipManager;

        private RewardScreen _rewardScreen;

        /// <summary>
        /// Set by ShowResult. ShowSimple reads it to pick the portrait pivot, and OnConfirm reads
        /// it to decide whether to track.
        /// </summary>
        protected bool isVictory = false;

        private IUnityResourceInstantiator __uiFactory;
        private Action _onFinish;

        public bool IsAnimating { get; protected set; }

        /// <summary>
        /// Created on first use and reused for tooltips, portraits and reward widgets.
        /// </summary>
        private IUnityResourceInstantiator uiFactory
        {
            get
            {
                if (__uiFactory == null)
                {
                    __uiFactory = new NotPoolingUiInstantiator(ResourcesManager.Instance);
                }
                return __uiFactory;
            }
        }

        /// <summary>
        /// Each member is released only if it was created: the tooltip objects exist after Load,
        /// and the reward screen only after rewards were shown.
        /// </summary>
        private void OnDestroy()
        {
            if (_tooltipManager != null)
            {
                _tooltipManager.Destroy();
                _tooltipManager = null;
            }

            if (_tooltipPool != null)
            {
                _tooltipPool.Destroy();
                _tooltipPool = null;
            }

            if (_rewardScreen != null)
            {
                _rewardScreen.Destroy();
                _rewardScreen = null;
            }
        }

        public Action OnClosed { get; set; }

        /// <summary>
        /// Disables this game object and notifies listeners that it was closed.
        /// </summary>
        public void Close()
        {
            // Unity defers Destroy to the end of the frame, so OnClosed listeners still see this
            // object alive.
            _timer.UnScheduleEvent("WaitVisualStep");
            Destroy(gameObject);


            if (OnClosed != null)
            {
                OnClosed();
            }
        }

        /// <summary>
        /// Confirm the result of the battle and closes the screen.
        /// </summary>
        public virtual void OnConfirm()
        {
            // Without a current mission, no cleanup or tracking happens, but the screen still
            // switches to the world map and closes.
            if (GameFlowManager._CurrentMission != null)
            {
                GameFlowManager._CurrentMission.Cleanup();

                if (isVictory)
                {
                    Hero.Tracking.OnrampFunnel.TrackConfirmRewardsMission(GameFlowManager._CurrentMission._ShireId);
                }
            }

            GameFlowManager._Instance.ChangeGameModule(GameModule.WorldMap);
            Close();
        }


        public override void Load()
        {
            this.gameObject.SetActive(false);
            // Both are built here, and ShowSimple hands the pool to its own tooltip manager, so
            // Load must run before Show.
            _tooltipPool = new TooltipPool(uiFactory);
            _tooltipManager = new BaseTooltipManager(uiFactory, _tooltipPool);
        }

        public override void OnRewardsReceived(IEnumerable<Reward> rewards)
        {
            // Storing the rewards releases addRewardStepsOnReceive on a later frame. The widgets
            // and steps built by ShowRewards are already in place by then, because both run on the
            // main thread.
            _rewards = rewards;
            ShowRewards();

            // Tracking covers every reward, including the types that SetEntryHandlers filters out
            // of the display.
            foreach (var reward in rewards)
            {
                TrackReward(reward);
            }
        }


        /// <summary>
        /// Shows what occurred during a battle.
        /// </summary>
        /// <param name="info">Contains the battle results.</param>
        /// <param name="OnFinished">Called when results are closed.</param>
        public override void Show(BattleResultsInfo info, TimerController timerController, Action OnFinished)
        {
            _onFinish = OnFinished;
            if (Audio.MusicController.Instance != null)
            {
                Audio.MusicController.Instance.FadeOut();
            }

            var regimentsIds = new List<string>();
            // True whenever the battle did not end by surrender; it decides whether XP is computed
            // and whether the XP sliders are shown.
            var isPvP = info.GetEndReason() != GameEndReason.Surrender;
            var xpWon = new Dictionary<string, int>();
            var currentStackSizes = new Dictionary<string, int>();

            // Use info to fill
            ShowResult(info.GetWinner() != null && info.GetWinner() is BattleExtension.Human, info.GetCrushingVictory(), info.GetEndReason() == GameEndReason.Surrender);


            // The first pass totals the enemy side for the XP formula. Example: enemy units with
            // 300 and 200 initial HP against three own units give 500 HP, 3 own units and 2 enemy
            // units.
            int enemyTotalHP = 0;
            int myPlayerUnitCount = 0;
            int enemyUnitCount = 0;
            string myPlayerId = GameFlowManager._PlayerState.uuid;
            foreach (var playerUnit in info.GetUnits().Values)
            {
                if (myPlayerId != playerUnit.PlayerId)
                {
                    enemyTotalHP += playerUnit.Statistics.InitialHitpoints;
                    enemyUnitCount++;
                }
                else
                {
                    myPlayerUnitCount++;
                }
            }

            var xpFormula = GetXpFormula(enemyTotalHP, myPlayerUnitCount, enemyUnitCount);

            // The second pass keeps only the local player's units, recording each id and remaining
            // stack size. XP is computed only when isPvP is true; otherwise xpWon has no entry and
            // the unit gains 0 later.
            foreach (BattleLogic.Units.BaseUnit baseUnit in info.GetUnits().Keys)
            {
                var unit = info.GetUnits()[baseUnit];
                var regiment = GameFlowManager._RegimentsController.GetPlayersRegiment(unit.Id);
                if (myPlayerId == unit.PlayerId)
                {
                    regimentsIds.Add(unit.Id);
                    currentStackSizes[unit.Id] = unit.Statistics.StackSizeLeft;

                    if (isPvP)
                    {
                        xpWon[unit.Id] = xpFormula.CalculateXP(
                            unit.UnitType,
                            unit.Statistics.TotalKillingBlows, unit.Statistics.TotalDamageDealt,
                            unit.Statistics.InitialStackSize, regiment._FullStackSize
                        );
                    }
                }
            }

            // ShowSimple treats info.UnitXPs as each regiment's XP before this battle's gain.
            ShowSimple(regimentsIds, isPvP, info.UnitXPs, xpWon, currentStackSizes, timerController, OnFinished);
        }


        /// <summary>
        /// Builds one portrait per regiment id, writes the new XP and any level-up into the stored
        /// regiments, queues the steps and starts the sequence. It can also be called directly with
        /// precomputed XP.
        /// </summary>
        public void ShowSimple(List<string> regiments, bool showXP, Dictionary<string, int> unitXPs, Dictionary<string, int> xpGained, Dictionary<string, int> currentStackSizes, TimerController timerController, Action OnFinished)
        {
            _onFinish = OnFinished;
            this.gameObject.SetActive(true);
            _timer = timerController;
            _steps = new VisualSteps();

            // The sequence opens with a one-second pause before the first portrait appears.
            _steps.AddStep(new WaitVisualStep(1f, timerController));

            int i = 0;

            // This manager is passed to every portrait and records which regiments ranked up.
            var tooltipManager = new BattleResultTooltipManager(uiFactory, _tooltipPool);

            // Relies on isVictory from an earlier ShowResult call. When ShowSimple is called on
            // its own, the field keeps its last value, which is false by default.
            GameObject pivot = (isVictory) ? PivotPortraitVictory : PivotPortraitDefeat;

            foreach (string regimentId in regiments)
            {
                StatefulRegiment regiment = GameFlowManager._RegimentsController.GetPlayersRegiment(regimentId);
                RegimentTemplate template = GameFlowManager._RegimentsController.GetRegimentTemplate(regiment.templateId);

                BattleView.BattleResultsPortrait portrait = GameLoader.InstantiatePrefab<BattleView.BattleResultsPortrait>(BattlePortraitPrototype);

                // Portraits stay hidden until their ShowPortraitVisualStep runs.
                portrait.gameObject.SetActive(false);

                portrait._xpProgressSlider.gameObject.SetActive(showXP);
                portrait._xpPreviewSlider.gameObject.SetActive(showXP);

                int xp;
                // TryGetValue leaves xp and unitxp at 0 when an entry is missing.
                xpGained.TryGetValue(regimentId, out xp);

                int unitxp;
                unitXPs.TryGetValue(regimentId, out unitxp);


                int stackSize = regiment._FullStackSize;
                int maxStackSize = regiment._FullStackSize;
                currentStackSizes.TryGetValue(regimentId, out stackSize);


                bool isLeveledUp = false;

                // Level thresholds come from the pre-battle XP. Example: if XpForLevel gives 100
                // for the current level and 250 for the next, unitxp 180 plus 90 gained makes 270,
                // which reaches 250 and counts as a level-up.
                var currentLevel = template.LevelForXp(unitxp);
                var xpForThisLevel = template.XpForLevel(currentLevel);
                var xpForNextLevel = template.XpForLevel(currentLevel + 1);
                var newxp = unitxp + xp;

                // The frame and rank shown first come from the regiment's stored level; a level-up
                // step later swaps in the new ones.
                var artFrameId = template.ArtFrameIdForLevel(regiment._Level);
                var artFrameRarity = template.ArtFrameRarityForLevel(regiment._Level);
                var artFrameRankName = LocalizationManager.GetLocalizedString(NamingConventions.Localization.LocalizedRegimentRankAsNumber(regiment._Level));

                // At most one level is added per battle, even if newxp passes several thresholds.
                // A next-level threshold of 0 or less never triggers a level-up.
                if (xpForNextLevel > 0 && newxp >= xpForNextLevel)
                {
                    currentLevel++;
                    tooltipManager.RegisterRankUp(regiment.id);
                    isLeveledUp = true;

                    TrackLevelUp(regiment, xp);

                    // The title is set now, while the level-up widget itself only appears when the
                    // step's animation shows the rank.
                    portrait._levelUpTitle.text = LocalizationManager.GetLocalizedString(regiment._I18nTitle);

                    _levelupSteps.Add(new LevelUpVisualStep(
                        portrait._animator,
                        portrait._animationEvent,
                        portrait._levelUpWidget,
                        portrait._levelUpRank,
                        LocalizationManager.GetLocalizedString(NamingConventions.Localization.LocalizedRegimentRankAsNumber(currentLevel)),
                        template.ArtFrameRarityForLevel(currentLevel),
                        template.ArtFrameIdForLevel(currentLevel)
                    ));
                }

                // The regiment's XP is written immediately, before any animation plays.
                regiment._CurrentXP = newxp;

                // The presenter carries the level after any level-up.
                var rewardRegimentPresenter = new RewardRegimentPresenter(regiment, template, currentLevel, stackSize, maxStackSize);

                var resultportraitdisplayOptions = new BattleResultsPortraitDisplayOptions
                {
                    DisableCollider = false
                };

                var regimentportraitdisplayOptions = new RegimentDisplayOptions
                {
                    DisableCollider = false,
                    KeepImprovementHidden = true,
                    ProgressBar = false
                };

                // i sets the vertical slot, so portraits stack in the order of the regiments list.
                portrait.Init(rewardRegimentPresenter, tooltipManager, uiFactory, i, xp, isLeveledUp, pivot.transform, resultportraitdisplayOptions, regimentportraitdisplayOptions);

                portrait.ChangeBorder(artFrameRarity, artFrameId);
                portrait.ChangeRank(artFrameRankName);

                i++;

                _unitSteps.Add(new ShowPortraitVisualStep(portrait, xpForThisLevel, unitxp, newxp, xpForNextLevel));
            }

            // Stays true until the final callback step of the sequence runs.
            IsAnimating = true;
            StartAnimations(OnFinished);
        }


        private void ShowRewards()
        {
            // A null rewards argument builds no widgets or steps.
            if (_rewards != null)
            {
                SetEntryHandlers(_rewards);
            }
        }

        private BattleExtension.Formulas.IXpFormula GetXpFormula(int totalEnemyHP, int playerUnitsCount, int enemyUnitsCount)
        {
            var sfxd = GameFlowManager._RegimentsController._RegimentXpConfig;
            // When the army-score feature is globally unlocked, the army-score curve and the
            // current mission's army score are used; otherwise the plain curve is used with a
            // score of 0.
            var armyScoreActive = GameFlowManager._FeaturesUnlockController.IsFeatureGloballyUnlocked(FeatureType.XpGainArmy);

            double playersArmyScore = 0;
            CostCurve xpGainScoreCurve;
            if (armyScoreActive)
            {
                xpGainScoreCurve = GameFlowManager._CostCurveController.GetCostCurve(sfxd._XpGainByArmyScoreCostCurveId);
                playersArmyScore = GameFlowManager._CurrentMission._ArmyScore;
            }
            else
            {
                xpGainScoreCurve = GameFlowManager._CostCurveController.GetCostCurve(sfxd._XpGainCostCurveId);
            }

            var xpFormula = new BattleExtension.Formulas.DefaultXPFormula();
            xpFormula.Setup(sfxd._ClassXpModifiers, xpGainScoreCurve, armyScoreActive, sfxd._BaseXpModifier, sfxd._KillXpModifier, sfxd._DamageXpModifier, totalEnemyHP, playerUnitsCount, enemyUnitsCount, playersArmyScore);

            // An active increased-XP user event adds a bonus of 2 to the formula.
            if (GameFlowManager._UserEventsController.HasActiveEffectOfType("INCREASED_BATTLE_XP"))
            {
                xpFormula.AddBonus(2f);
            }

            return xpFormula;
        }

        public void ShowResult(bool isVictory, bool isCrushing, bool isRetreat)
        {
            this.isVictory = isVictory;

            string resultLoctag;

            // Exactly one of Victory, Crushing, Defeat and Retreat is switched on, together with
            // the matching victory or defeat widget, and both labels get the same localized text.
            if (isVictory)
            {
                VictoryWidget.gameObject.SetActive(true);
                DefeatWidget.gameObject.SetActive(false);

                if (isCrushing)
                {
                    Crushing.gameObject.SetActive(true);
                    resultLoctag = "Battle_End_Crushing_Victory";
                }
                else
                {
                    Victory.gameObject.SetActive(true);
                    resultLoctag = "Battle_End_Normal_Victory";
                }
            }
            else
            {
                VictoryWidget.gameObject.SetActive(false);
                DefeatWidget.gameObject.SetActive(true);

                if (!isRetreat)
                {
                    Defeat.gameObject.SetActive(true);
                    resultLoctag = "Battle_End_Defeat";
                }
                else
                {
                    Retreat.gameObject.SetActive(true);
                    resultLoctag = "Battle_Surrender";
                }
            }

            LabelWin.text = LocalizationManager.GetLocalizedString(resultLoctag);
            LabelLose.text = LocalizationManager.GetLocalizedString(resultLoctag);
        }

        /// <summary>
        /// Sort key for rewards, matched case-insensitively: stars 1, crushing 2, lootwagon 3,
        /// goldbonus 4. Empty or other categories get 0, so they sort first.
        /// </summary>
        private int compReward(string category)
        {
            if (!string.IsNullOrEmpty(category))
            {
                if (category.ToLower().Equals("stars"))
                {
                    return 1;
                }
                else if (category.ToLower().Equals("crushing"))
                {
                    return 2;
                }
                else if (category.ToLower().Equals("lootwagon"))
                {
                    return 3;
                }
                else if (category.ToLower().Equals("goldbonus"))
                {
                    return 4;
                }
            }
            return 0;
        }

        private void SetEntryHandlers(IEnumerable<Reward> rewards)
        {
            // Cleared so a later reward delivery replaces the earlier steps instead of adding to
            // them.
            _rewardsSteps.Clear();
            DebugLog.Info("SetEntryHandlers");

            // None, ShopItem and Feature rewards get no widget and no step.
            var excludedRewards = new List<RewardType> { RewardType.None, RewardType.ShopItem, RewardType.Feature };
            var filteredRewards = rewards.Where(reward => !excludedRewards.Contains(reward.RewardType));

            // Created once and reused across deliveries; OnDestroy releases it.
            if (_rewardScreen == null)
            {
                _rewardScreen = new RewardScreen(uiFactory, _tooltipManager, RewardsGrid.transform);
            }

            filteredRewards = filteredRewards.OrderBy(reward => compReward(reward.Category));
            // The grid is repositioned after the widgets exist so it lays them out. Each widget
            // then gets one ShowRewardVisualStep, in sorted order.
            List<BattleRewardWidget> widgets = _rewardScreen.CreateRewardWidgets(filteredRewards.ToList(), 0, true);

            RewardsGrid.Reposition();

            var steps = widgets.Select(widget => (IVisualStep)new ShowRewardVisualStep(widget));
            _rewardsSteps.AddRange(steps);
        }

        /// <summary>
        /// Queues the rest of the sequence after the opening wait: every portrait step followed by
        /// 0.2 s, a further 0.2 s, every level-up step followed by 0.25 s, the rewards title, 0.2
        /// s, and then a finish step. Example: three portraits add 3 × 0.2 + 0.2 = 0.8 s of waits
        /// before the first level-up, on top of the opening second.
        /// </summary>
        private void StartAnimations(Action OnFinish)
        {
            // Animate Each Regiment Portrait
            foreach (var step in _unitSteps)
            {
                _steps.AddStep(step);
                _steps.AddStep(new WaitVisualStep(0.2f, _timer));
            }

            _steps.AddStep(new WaitVisualStep(0.2f, _timer));

            // Level Up Animation, once all portraits have been animated
            foreach (var step in _levelupSteps)
            {
                // Level-up steps hold the sequence until their animation finishes, since
                // LevelUpVisualStep calls Finish only from its last event.
                _steps.AddStep(step);
                _steps.AddStep(new WaitVisualStep(0.25f, _timer));
            }

            // Show Rewards Screen  
            _steps.AddStep(new ShowGameObject(RewardsTitleContainer));
            _steps.AddStep(new WaitVisualStep(0.2f, _timer));

            // Animate Loot Wagon & Crushing Victory
            var finishStep = new GenericVisualStep();

            // When reached, the finish step starts a coroutine that appends the reward steps, the
            // buttons and a closing callback to the same sequence after this step has run.
            finishStep.OnExecuteFinish = delegate ()
            {
                StartCoroutine(addRewardStepsOnReceive(delegate ()
                {
                    if (OnFinish != null)
                    {
                        OnFinish();
                    }
                    // The caller's OnFinish runs before IsAnimating is cleared.
                    IsAnimating = false;
                    return;
                }));
            };

            _steps.AddStep(finishStep);
        }

        private System.Collections.IEnumerator addRewardStepsOnReceive(Action OnFinish)
        {
            // Polls each frame until OnRewardsReceived stores the rewards.
            while (_rewards == null)
            {
                yield return new WaitForEndOfFrame();
            }

            DebugLog.Info("Got Rewards, adding the visual steps");
            foreach (var rewardStep in _rewardsSteps)
            {
                DebugLog.Info("Adding rewards");
                _steps.AddStep(rewardStep);
                _steps.AddStep(new WaitVisualStep(0.2f, _timer));
            }

            // Both buttons are activated, whatever the result.
            _steps.AddStep(new ShowGameObject(VictoryButton.gameObject));
            _steps.AddStep(new ShowGameObject(DefeatButton.gameObject));

            var callbackStep = new GenericVisualStep();
            // The final step runs the completion handler built in StartAnimations.
            callbackStep.OnExecuteFinish = OnFinish;
            _steps.AddStep(callbackStep);
        }

        // Tracking
        private void TrackLevelUp(StatefulRegiment regiment, int xpGained)
        {
            // Reports the XP gained in this battle, together with the source given by
            // RankupSource.
            var levelUp = GameFlowManager._TrackingController.createRankUpCall(regiment.id, xpGained, RankupSource());

            levelUp.send();
        }

        /// <summary>
        /// RankupSource, GetSource and GetCategory are virtual, so derived screens can report
        /// different tracking values.
        /// </summary>
        protected virtual Hero.Tracking.RankUpXPSource RankupSource()
        {
            return RankUpXPSource.battle;
        }

        protected virtual string GetSource()
        {
            return "Battle";
        }

        protected virtual string GetCategory(Reward reward)
        {
            return reward.Category;
        }

        private void TrackReward(Reward reward)
        {
            var trackingCall = GameFlowManager._TrackingController.createLootCall();
            trackingCall.ItemType = reward.RewardType.ToString();
            trackingCall.Item = reward.SupplyType;
            trackingCall.Source = GetSource();
            trackingCall.Category = GetCategory(reward);
            // Rewards with no positive amount are tracked as quantity 1.
            if (reward.Amount > 0)
            {
                trackingCall.Quantity = reward.Amount;
            }
            else
            {
                trackingCall.Quantity = 1;
            }

            // Item and regiment-upgrade rewards replace the supply type with the item or upgrade
            // id and add a rarity; items also add their slot.
            if (reward.RewardType == RewardType.Item)
            {
                var item = GameFlowManager._ItemsController.GetItem(reward.Id);
                trackingCall.Item = item._Id;
                trackingCall.Rarity = item._Rarity;
                trackingCall.Slot = item._Slot.ToString();
            }
            else if (reward.RewardType == RewardType.RegimentUpgrade)
            {
                var regimentUpgradeConfig = GameFlowManager._Instance.GameModel.Config.GetUpgradeConfig(reward.Id);
                trackingCall.Item = regimentUpgradeConfig.id;
                trackingCall.Rarity = regimentUpgradeConfig.quality;
            }
            trackingCall.send();
        }

        private void Update()
        {
            // Escape confirms only after rewards have arrived and a confirm button is active in
            // the hierarchy, so pressing it mid-animation does nothing. The local isVictory
            // shadows the field and only means the victory button is showing.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                DebugLog.Info("Android Back Button pressed");
                var isDefeat = DefeatButton != null && DefeatButton.gameObject.activeInHierarchy;
                var isVictory = VictoryButton != null && VictoryButton.gameObject.activeInHierarchy;

                if (_rewards != null)
                {
                    if (isDefeat || isVictory)
                    {
                        OnConfirm();
                        return;
                    }
                }
            }
        }
    }
}
