/*
 * Builds and keeps the expedition screen state from the game model: slot presenters, expedition
 * presenters and the regiments currently on an expedition are rebuilt at construction and on every
 * user-model reload, since it registers itself as an observer. Expedition state comes from the
 * user's expedition queue: running while time remains, claimable once a queued job has no time
 * left, otherwise available. Gold and XP rewards of each expedition are computed from the summed
 * regiment scores through cost curves, using the regiments on the expedition when a job exists and
 * otherwise those placed into the slots through UpdateRegimentAndRewards. The same object also
 * serves as the waiting-time presenter for the running expedition.
 */
using Hero.Controllers;
using Hero.Models;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace HeroUI.Presenter.Objects
{
	public class ExpeditionDataPresenter : IExpeditionDataPresenter, IWaitingTimePresenter, IModelObserver
    {
        /// <summary>
        /// Size of the slot-pick array; slotId passed to UpdateRegimentAndRewards must lie in 0 to
        /// 4.
        /// </summary>
        private const int AVAILABLE_SLOTS = 5;

        private GameModel _model;
        private IViewPresenter _viewPresenter;
        private ExpeditionsController _expeditionsController;
        private CostCurvesController _costCurvesController;

        private List<IExpeditionSlotPresenter> _slotsList;
        private List<IExpeditionPresenter> _expeditionsList;

        /// <summary>
        /// The player's picks for the next expedition, null where a slot is empty; they are not
        /// cleared by a model reload, only by ResetRegimentsAndRewards.
        /// </summary>
        private IRegimentPresenter[] _regimentsInSlots;
        private List<IRegimentPresenter> _regimentsOnExpeditionList;

        public ExpeditionDataPresenter(GameModel model, IViewPresenter viewPresenter, ExpeditionsController controller, CostCurvesController costCurvesController)
        {
            _model = model;
            _viewPresenter = viewPresenter;
            _expeditionsController = controller;
            _costCurvesController = costCurvesController;

            _slotsList = new List<IExpeditionSlotPresenter>();
            _expeditionsList = new List<IExpeditionPresenter>();
            _regimentsInSlots = new IRegimentPresenter[AVAILABLE_SLOTS];
            _regimentsOnExpeditionList = new List<IRegimentPresenter>();

            // Registering lets reloads of the user model call OnModelReloaded, which rebuilds all
            // lists.
            _model.User.RegisterObserver(this);

            RefreshFromModel();
        }

        private bool _hasExpeditionsConfig
        {
            get
            {
                return (_model.IsSessionInitialized && _model.Config.IsInitialized && _model.Config.ConfigFile.expeditions != null);
            }
        }

        private bool _hasExpeditionsData
        {
            get
            {
                return (_model.IsSessionInitialized && _model.User.IsInitialized && _model.User.ParsedUserSession.user.expeditionData != null);
            }
        }

        private bool _isExpeditionRunning
        {
            // Uses the current UTC time, so the result changes over time without any model change.
            get { return RemainingSeconds(HeroTime.UtcNowUnixFractionalSeconds) > 0; }
        }

        private bool _hasJob
        {
            get
            {
                return _hasExpeditionsData && _model.User.ParsedUserSession.user.queues.expedition != null;
            }
        }

        public int FinishedExpeditions
        {
            get
            {
                return _hasExpeditionsData ? _model.User.ParsedUserSession.user.expeditionData.expeditionCount : 0;
            }
        }

        public ExpeditionState State
        {
            get
            {
                // Order matters: a queued job counts as Running while seconds remain and becomes
                // Claimable only afterwards.
                if (_isExpeditionRunning)
                    return ExpeditionState.Running;
                else if (_hasJob)
                    return ExpeditionState.Claimable;
                else
                    return ExpeditionState.Available;
            }
        }

        public Action OnStateChanged
        {
            // Callbacks are stored on the expeditions controller; this presenter keeps no copy of
            // them.
            get { return _expeditionsController.OnStateChanged; }
            set { _expeditionsController.OnStateChanged = value; }
        }

        public Action OnExpeditionFinished
        {
            get { return _expeditionsController.OnExpeditionFinished; }
            set { _expeditionsController.OnExpeditionFinished = value; }
        }

        public List<IExpeditionSlotPresenter> Slots
        {
            get { return _slotsList; }
        }

        public List<IExpeditionPresenter> Expeditions
        {
            get { return _expeditionsList; }
        }

        public IExpeditionPresenter RunningExpedition
        {
            // Looks up the queued expedition id in the built list, giving null when there is no
            // job or no list entry matches.
            get { return _hasJob ? Expeditions.Find(exp => exp.Id.Equals(_model.User.ParsedUserSession.user.queues.expedition.expeditionId)) : null; }
        }

        public IExpeditionPresenter ClaimableExpedition
        {
            // A new presenter with freshly computed rewards is built on every read instead of
            // reusing one from Expeditions.
            get { return GetClaimableExpedition(); }
        }

        public List<IRegimentPresenter> RegimentsOnExpedition
        {
            get { return _regimentsOnExpeditionList; }
        }

        public bool Unlocked {
            get {
                return _viewPresenter.IsFeatureUnlocked(FeatureType.Expeditions);
            }
        }

        /// <summary>
        /// Empties every slot pick and sets each expedition's gold preview and XP to 0 directly,
        /// without evaluating the curves.
        /// </summary>
        public void ResetRegimentsAndRewards()
        {
            for (int i = 0; i < _regimentsInSlots.Length; i++)
                _regimentsInSlots[i] = null;

            for (int i = 0; i < _expeditionsList.Count; i++)
            {
                IExpeditionPresenter expedition = _expeditionsList[i];
                AddGoldToRewardPreviews(expedition, 0);
                AddXpRewardToExpedition(expedition, 0);
            }
        }

        public void UpdateRegimentAndRewards(int slotId, IRegimentPresenter regiment)
        {
            // Every expedition is rescored after each pick, since all rewards depend on the same
            // regiment set.
            _regimentsInSlots[slotId] = regiment;

            for (int i = 0; i < _expeditionsList.Count; i++)
                UpdateRewards(_expeditionsList[i]);
        }

        private IExpeditionPresenter GetClaimableExpedition()
        {
            // Expects the user's expedition queue to hold a job; its id is matched against the
            // config's expedition list.
            ParsedExpedition expedition = _model.Config.ConfigFile.expeditions.expeditions.Find(exp => exp.id.Equals(_model.User.ParsedUserSession.user.queues.expedition.expeditionId));

            List<ParsedRewardPreview> rewardPreviews = new List<ParsedRewardPreview>();

            // A failed TryGetValue sets the out value to null, so an empty list replaces it;
            // without expedition data, the initial empty list is kept.
            if (_hasExpeditionsData && !_model.User.ParsedUserSession.user.expeditionData.rewardPreviews.TryGetValue(expedition.id, out rewardPreviews))
                rewardPreviews = new List<ParsedRewardPreview>();

            ExpeditionPresenter presenter = new ExpeditionPresenter(_viewPresenter, expedition, this, rewardPreviews);
            UpdateRewards(presenter);

            return presenter;
        }

        private void UpdateRewards(IExpeditionPresenter exp)
        {
            int xpReward, goldReward;
            CalculateGoldAndXpRewards(exp, out goldReward, out xpReward);
            AddGoldToRewardPreviews(exp, goldReward);
            AddXpRewardToExpedition(exp, xpReward);
        }

        private void CalculateGoldAndXpRewards(IExpeditionPresenter exp, out int goldReward, out int xpReward)
        {
            double score = 0;

            // While a job exists, the regiments on the expedition are scored instead of the
            // current slot picks; null entries add nothing.
            foreach (IRegimentPresenter regiment in _hasJob ? _regimentsOnExpeditionList.ToArray() : _regimentsInSlots)
            {
                if (regiment != null)
                    score += regiment.RegimentScore;
            }

            // The score is truncated before evaluating the curves, so scores 12.7 and 30.6 sum to
            // 43.3 and the curves receive 43.
            goldReward = (int)_costCurvesController.Evaluate(exp.GoldCostCurveId, (int)score);
            xpReward = (int)_costCurvesController.Evaluate(exp.XpCostCurveId, (int)score);
        }

        private void AddGoldToRewardPreviews(IExpeditionPresenter exp, int goldReward)
        {
            for (int i = 0; i < exp.RewardPreviews.Count; i++)
            {
                IRewardPreviewPresenter rewardPreview = exp.RewardPreviews[i];
                // Previews whose supply type is "gold" are removed as the loop meets them, and a
                // fresh gold preview with min and max both set to the reward is put at index 0.
                if (rewardPreview != null && rewardPreview.SupplyType != null && rewardPreview.SupplyType.Equals("gold"))
                    exp.RewardPreviews.Remove(rewardPreview);
            }
            exp.RewardPreviews.Insert(0, _viewPresenter.CreateRewardPreview(new ParsedRewardPreview { rewardType = "resource", details = new ParsedRewardPreview.Details { name = "gold", min = goldReward, max = goldReward } }));
        }

        private void AddXpRewardToExpedition(IExpeditionPresenter exp, int xpReward)
        {
            exp.Xp = xpReward;
        }

        private void RefreshFromModel()
        {
            // The lists are emptied first, so when the feature is locked or the config is missing
            // they stay empty.
            _slotsList.Clear();
            _expeditionsList.Clear();
            _regimentsOnExpeditionList.Clear();

            if (!_viewPresenter.IsFeatureUnlocked(FeatureType.Expeditions))
            {
                return;
            }

            if (_hasExpeditionsConfig)
            {
                ParsedExpeditionConfig _expeditonsConfig = _model.Config.ConfigFile.expeditions;

                for (int i = 0; i < _expeditonsConfig.regimentSlots.Count; i++)
                {
                    ParsedRegimentSlot slot = _expeditonsConfig.regimentSlots[i];
                    // A slot counts as unlocked only when user expedition data exists and lists
                    // its id; its config position is passed along as the slot's index.
                    bool unlocked = _hasExpeditionsData && _model.User.ParsedUserSession.user.expeditionData.unlockedRegimentSlots.Contains(slot.id);
                    _slotsList.Add(new ExpeditionSlotPresenter(slot, !unlocked, this, i));
                }

                // Reads the user's regiments directly, so a user session must be present once the
                // config check passes.
                foreach (var kv in _model.User.ParsedUserSession.user.regiments)
                {
                    if (kv.Value.onExpedition)
                        _regimentsOnExpeditionList.Add(_viewPresenter.GetRegiment(kv.Key));
                }

                foreach (ParsedExpedition expedition in _expeditonsConfig.expeditions)
                {
                    List<ParsedRewardPreview> rewardPreviews = new List<ParsedRewardPreview>();

                    if (_hasExpeditionsData && !_model.User.ParsedUserSession.user.expeditionData.rewardPreviews.TryGetValue(expedition.id, out rewardPreviews))
                        rewardPreviews = new List<ParsedRewardPreview>();

                    var exp = new ExpeditionPresenter(_viewPresenter, expedition, this, rewardPreviews);
                    // Rewards are computed at build time with the current slot picks or expedition
                    // regiments.
                    UpdateRewards(exp);

                    _expeditionsList.Add(exp);
                }
            }
        }

        public void OnModelReloaded(IModel model)
        {
            RefreshFromModel();
        }

        /// <summary>
        /// Single value changes are ignored; the lists are rebuilt only on a full model reload.
        /// </summary>
        public void OnValueChanged(string keyPath, object Value)
        {
        }

        public int RemainingSeconds(double unixTime)
        {
            // The time is floored, then the remaining time is clamped between 0 and the running
            // expedition's duration. Example: availableAt 1000, time 940.7 and duration 3600 give
            // min(60, 3600) = 60; with no matching running expedition the duration is 0, so the
            // result is 0 and State reports Claimable.
            var now = (int)Math.Floor(unixTime);
            var targetSeconds = _hasJob ? _model.User.ParsedUserSession.user.queues.expedition.availableAt : 0;
            var totalSeconds = 0;
            if (RunningExpedition != null && _hasJob)
            {
                totalSeconds = RunningExpedition.Duration;
            }
            return Math.Max(0, Math.Min(targetSeconds - now, totalSeconds));
        }

        public float ProgressPercentage(double unixTime)
        {
            // StartTime is 0, so the ratio is the given time divided by the availableAt timestamp,
            // clamped to 0 to 1; for example, 500 against 1000 gives 0.5.
            int waitTime = EndTime - StartTime;
            double played = unixTime - StartTime;
            return (float)Math.Max(0, Math.Min(1, played / waitTime));
        }

        public int StartTime
        {
            get { return 0; }
        }

        public int EndTime
        {
            get { return _hasJob ? _model.User.ParsedUserSession.user.queues.expedition.availableAt : 0; }
        }

        public ICostPresenter InstantFinishCost
        {
            // Instant finish is not offered for expeditions: no cost is given and CanInstantFinish
            // is always false.
            get { return null; }
        }

        public bool CanInstantFinish
        {
            get { return false; }
        }
    }
}
