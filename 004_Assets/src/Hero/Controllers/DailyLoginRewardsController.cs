/*
 * Turns the login reward sets from the config file and the user's pending login-reward actions
 * into day-by-day presenters for a monthly reward calendar and its popup. A PendingActionConsumer
 * is created in the constructor with this controller as its delegate. It calls back ActionFilter,
 * GetNextAction, GetActionData and GetResolveActionCommand to choose, wrap and resolve the pending
 * action. The controller then reads the consumer's CurrentPendingActionData to decide on the popup
 * and to mark one day Collectable. The config is parsed once, on first use, into a map keyed by
 * reward set id, and the user's currentLoginRewardSetId picks the set that applies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Hero.Network;
using Hero.Network.Endpoint;
using HeroUI;
using HeroUI.Presenter;
using HeroUI.Presenter.Objects;
using Alsanor.Services.ErrorAnalytics;

namespace Hero.Controllers
{
    public class DailyLoginRewardsController : IDisposable, IDailyLoginRewardsPresenterSource, IPendingActionConsumerDelegate
    {
        #region members

        Models.UserModel _userModel;
        Models.ConfigModel _configModel;
        Models.GameModel _gameModel;
        PendingActionsController _pendingActionsController;
        NetworkController _networkController;
        TrackingCallPresenter _trackingCallPresenter;
        FeatureController _featureController;
        PendingActionConsumer _pendingActionConsumer;

        const string PENDING_ACTION_DAILY_LOGIN_REWARD_ACTIONTYPE_ID = "loginBonusReward";
        const string USER_MODE_OBSERVER_PATH = "user.pendingActions";

        /// <summary>
        /// Backing store for _dailyRewardsConfig; it stays null until the first read, and nothing
        /// here resets it, so the config file is parsed at most once per controller.
        /// </summary>
        Dictionary<string, DailyRewardsConfig> __dailyRewardsConfig;
        /// <summary>
        /// Lazily builds the reward set map on first access, so every reader goes through this
        /// property rather than the backing field.
        /// </summary>
        Dictionary<string, DailyRewardsConfig> _dailyRewardsConfig
        {
            get
            {
                if (__dailyRewardsConfig == null)
                {
                    CacheDailyRewardsConfig();
                }

                return __dailyRewardsConfig;
            }
        }

        #endregion

        #region life cycle

        public DailyLoginRewardsController(Models.GameModel gameModel, PendingActionsController pendingActionsController, NetworkController networkController, TrackingCallPresenter trackingCallPresenter, FeatureController featureController)
        {
            _gameModel = gameModel;
            _userModel = gameModel.User;
            _configModel = gameModel.Config;
            _pendingActionsController = pendingActionsController;
            _networkController = networkController;
            _trackingCallPresenter = trackingCallPresenter;
            _featureController = featureController;

            // The consumer is wired to this controller as its delegate, then restricted to the
            // daily login reward action type only.
            _pendingActionConsumer = new PendingActionConsumer();
            _pendingActionConsumer.InitDependencies(gameModel, networkController, pendingActionsController, this);
            _pendingActionConsumer.Init(new[] {PendingActionType.DAILY_LOGIN_REWARD});
        }

        /// <summary>
        /// Nulling the consumer makes a second Dispose a no-op, but the methods that read
        /// _pendingActionConsumer must not be called afterwards.
        /// </summary>
        public void Dispose()
        {
            if (_pendingActionConsumer != null)
            {
                _pendingActionConsumer.Dispose();
                _pendingActionConsumer = null;
            }
        }

        #endregion

        #region public

        /// <summary>
        /// Builds a map from day number to presenter for the active set, delegating each day so the
        /// day of a pending action gets its Collectable presenter. For example, a set with three
        /// rewards yields keys 1, 2 and 3.
        /// </summary>
        public Dictionary<int, IDailyLoginRewardPresenter> GetLoginRewardsForThisMonth()
        {
            var rewards = new Dictionary<int, IDailyLoginRewardPresenter>();
            var currentBonusSetId = CurrentLoginRewardSetId();

            if (!_dailyRewardsConfig.ContainsKey(currentBonusSetId))
            {
                // An unknown set id is logged with all known ids joined as "a, b, " (trailing
                // separator included), and the caller gets an empty dictionary instead of an
                // exception.
                Log.Error("KeyNotFoundException", "Can't find an entry for daily rewards for the month in config",
                    new Dictionary<string, object>
                    {
                        {"currentBonusSetId", currentBonusSetId},
                        {"existing keys", _dailyRewardsConfig.Keys.Aggregate(string.Empty, (result, key) => result = result + key + ", ")},
                    }
                );
            }
            else
            {
                foreach (var key in _dailyRewardsConfig[currentBonusSetId].Rewards.Keys)
                {
                    rewards.Add(key, GetLoginRewardsForDayOfThisMonth(key));
                }
            }

            return rewards;
        }

        /// <summary>
        /// Resolves a day in priority order: the pending action's presenter if it is for this day,
        /// else the config reward marked Collected or Unavailable, else null when the set or day is
        /// missing. With lastRewardedDay 4 and a pending action for day 5, day 3 is Collected, day
        /// 5 is Collectable and day 6 is Unavailable.
        /// </summary>
        public IDailyLoginRewardPresenter GetLoginRewardsForDayOfThisMonth(int day)
        {
            var currentBonusSetId = CurrentLoginRewardSetId();

            // dailyRewards from pendingactions are not in the config
            var pendingActionData = _pendingActionConsumer.CurrentPendingActionData as PendingActionAndReward;
            if (pendingActionData != null && pendingActionData.RewardPresenter.Day == day)
            {
                return pendingActionData.RewardPresenter;
            }

            if (_dailyRewardsConfig.ContainsKey(currentBonusSetId) && _dailyRewardsConfig[currentBonusSetId].Rewards.ContainsKey(day))
            {
                var reward = _dailyRewardsConfig[currentBonusSetId].Rewards[day];
                var dailyLoginRewardStatus = DailyLoginRewardStatus.Unavailable;
                var lastRewardedDay = _userModel.ParsedUserSession.user.loginRewards.lastRewardedDay;

                // Every day up to and including the last rewarded day counts as collected; later
                // days stay Unavailable unless a pending action covers them.
                if (day <= lastRewardedDay)
                {
                    dailyLoginRewardStatus = DailyLoginRewardStatus.Collected;
                }

                return new DailyLoginRewardPresenter(day, dailyLoginRewardStatus, reward);
            }

            return null;
        }

        /// <summary>
        /// A popup is offered only when the feature passes FeatureController's check, which needs
        /// both a global and a user unlock, and the consumer currently holds an action; otherwise
        /// the result is null.
        /// </summary>
        public DailyLoginRewardsPopupOperation CreatePopupOperationIfPendingRewardsOtherwiseNull()
        {
            if (!_featureController.IsFeatureUnlocked(FeatureType.DailyLoginReward))
            {
                return null;
            }

            var pendingActionData = _pendingActionConsumer.CurrentPendingActionData as PendingActionAndReward;
            if (pendingActionData != null)
            {
                return new DailyLoginRewardsPopupOperation(pendingActionData.RewardPresenter);
            }

            return null;
        }

        /// <summary>
        /// The claim callback receives the consumer's action data, and tracking is sent only when
        /// that data is this controller's PendingActionAndReward.
        /// </summary>
        public void CollectDailyLoginReward()
        {
            _pendingActionConsumer
                .ClaimPendingAction(action =>
                {
                    var info = action as PendingActionAndReward;
                    if (info != null) SendTracking(info.RewardPresenter);
                });
        }

        /// <summary>
        /// Uses the active set's own title key, falling back to the generic title key when the set
        /// id has no config entry.
        /// </summary>
        public string LocalizedTitle()
        {
            var currentBonusSetId = CurrentLoginRewardSetId();

            if (_dailyRewardsConfig.ContainsKey(currentBonusSetId))
            {
                var key = _dailyRewardsConfig[currentBonusSetId].LocalizationKey;
                return LocalizationManager.GetLocalizedString(key);
            }

            return LocalizationManager.GetLocalizedString("DailyLoginRewards_Title");
        }

        /// <summary>
        /// When the session has no loginRewards block, this logs an error and returns string.Empty
        /// rather than throwing.
        /// </summary>
        string CurrentLoginRewardSetId()
        {
            if (_userModel.ParsedUserSession.user.loginRewards != null)
            {
                return _userModel.ParsedUserSession.user.loginRewards.currentLoginRewardSetId;
            }

            Log.Error("Login Rewards are null",
                "The current login reward set id was requested but user.loginRewards is null",
                null);

            return string.Empty;
        }

        /// <summary>
        /// Tags the loot tracking call with the day and a fixed source; for example, day 7 is sent
        /// with category "day_7" and source "daily_login".
        /// </summary>
        private void SendTracking(IDailyLoginRewardPresenter reward)
        {
            var track = _trackingCallPresenter.createLootCallForReward(reward.Reward);
            track.Category = "day_" + reward.Day;
            track.Source = "daily_login";
            track.send();
        }

        #endregion

        #region private

        /// <summary>
        /// Does no ContainsKey checks, so a missing set or day throws KeyNotFoundException;
        /// ActionFilter applies those checks to the actions it accepts.
        /// </summary>
        private Reward GetRewardOfDayThisMonth(int day)
        {
            var currentBonusSetId = CurrentLoginRewardSetId();
            return _dailyRewardsConfig[currentBonusSetId].Rewards[day];
        }

        /// <summary>
        /// Accepts an action only if it is not claimed, both details keys exist, its set id equals
        /// the current set id, and that set has the rewarded day. For example, an action from the
        /// previous month's set is rejected because its id differs. The hard casts throw
        /// InvalidCastException if a detail holds another type.
        /// </summary>
        private bool IsPendingActionClaimable(ParsedPendingAction action)
        {
            object loginRewardSetId;
            object day;

            if (action.state != PendingActionState.Claimed
                && action.details.TryGetValue("rewardedBonusSetId", out loginRewardSetId)
                && action.details.TryGetValue("rewardedDay", out day)
                && (string) loginRewardSetId == CurrentLoginRewardSetId()
                && _dailyRewardsConfig.ContainsKey((string) loginRewardSetId)
                && _dailyRewardsConfig[(string) loginRewardSetId].Rewards.ContainsKey((int) day))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Each config entry becomes one set whose reward array index 0 maps to day 1, so 30
        /// rewards give days 1 to 30. A duplicate set id throws ArgumentException from
        /// Dictionary.Add, and because the field is assigned first, later reads then see the
        /// partial map.
        /// </summary>
        private void CacheDailyRewardsConfig()
        {
            __dailyRewardsConfig = new Dictionary<string, DailyRewardsConfig>();
            // A single executor instance is shared by every reward built here.
            var rewardActionExecutor = new RewardActionExecutor();

            foreach (var entry in _configModel.ConfigFile.loginRewards)
            {
                var config = new DailyRewardsConfig();
                config.UntilDate = entry.untilDate;
                config.LocalizationKey = entry.loginRewardSetTitle;

                for (int day = 0; day < entry.loginRewards.Length; day++)
                {
                    var dayOfTheMonth = day + 1; //first day will be 1, has a localisation dependency
                    config.Rewards.Add(dayOfTheMonth, new Reward(entry.loginRewards[day], rewardActionExecutor));
                }

                __dailyRewardsConfig.Add(entry.loginRewardSetId, config);
            }
        }

        /// <summary>
        /// Returns the action with the highest rewardedDay. For days 3, 5 and 4, the fold keeps 5
        /// over 3, then 5 over 4. An empty array returns null, and more than one action also logs a
        /// warning listing their uuids.
        /// </summary>
        private ParsedPendingAction ReturnNewestPendingAction(ParsedPendingAction[] pendingActions)
        {
            // if there is only one, there is nothing to do
            if (pendingActions.Length == 1)
            {
                return pendingActions[0];
            }

            // if there are more than one, both could point at the same rewardedDay, but at this point it is not sure which
            // one is still collectable, so the one that points at a later day has to be first.
            if (pendingActions.Length > 1)
            {
                var result = pendingActions[0];
                for (var i = 1; i < pendingActions.Length; i++)
                {
                    result = ReturnNewerPendingAction(result, pendingActions[i]);
                }

                Log.Warning("MultipleDailyRewardPendingActions",
                    "There are more than one collectable daily reward actions",
                    new Dictionary<string, object>
                    {
                        {
                            "uuids", pendingActions.Aggregate(string.Empty, (s, p) => s = s + p.uuid + ", ")
                        }
                    }
                );

                return result;
            }

            return null;
        }

        /// <summary>
        /// The left action wins only when both days exist and the left day is strictly larger, so
        /// ties and missing days keep the right one, which is the later element in the array.
        /// </summary>
        private ParsedPendingAction ReturnNewerPendingAction(ParsedPendingAction left, ParsedPendingAction right)
        {
            object leftRewardedDay;
            object rightRewardedDay;

            if (left.details.TryGetValue("rewardedDay", out leftRewardedDay)
                && right.details.TryGetValue("rewardedDay", out rightRewardedDay)
                && (int) leftRewardedDay > (int) rightRewardedDay)
            {
                return left;
            }

            return right;
        }

        /// <summary>
        /// One parsed reward set: its title localization key, its until date and its rewards keyed
        /// by 1-based day of the month.
        /// </summary>
        private class DailyRewardsConfig
        {
            public string LocalizationKey;
            public string UntilDate;
            public Dictionary<int, Reward> Rewards = new Dictionary<int, Reward>();
        }

        #endregion

        #region IPendingActionConsumerDelegate

        /// <summary>
        /// Pairs the chosen action with its Collectable presenter; the consumer exposes this as
        /// CurrentPendingActionData and passes it back to GetResolveActionCommand.
        /// </summary>
        private class PendingActionAndReward : IPendingActionData
        {
            public IDailyLoginRewardPresenter RewardPresenter { get; set; }
            public ParsedPendingAction Action { get; set; }
        }

        /// <summary>
        /// Consumer callback: only actions that are claimable for the current set pass the filter.
        /// </summary>
        public bool ActionFilter(ParsedPendingAction action)
        {
            return IsPendingActionClaimable(action);
        }

        public ParsedPendingAction GetNextAction(ParsedPendingAction[] actions)
        {
            return ReturnNewestPendingAction(actions);
        }

        /// <summary>
        /// Returns null when there is no action or no rewardedDay; otherwise it builds a
        /// Collectable presenter from the config, which throws if the set or day is missing.
        /// </summary>
        public IPendingActionData GetActionData(ParsedPendingAction action)
        {
            // uuid is for login rewards: uuid:daily_login_reward_%year%_%month%_%day%
            // uuid is for login missed more than 1 day rewards: uuid:daily_missed_login_reward:%yesterdays_uuid%
            // but in both cases the day is part of the details

            object day;

            if (action != null && action.details.TryGetValue("rewardedDay", out day))
            {
                var rewardedDay = (int) day;

                return new PendingActionAndReward
                {
                    RewardPresenter = new DailyLoginRewardPresenter(rewardedDay, DailyLoginRewardStatus.Collectable, GetRewardOfDayThisMonth(rewardedDay)),
                    Action = action
                };
            }

            return null;
        }

        /// <summary>
        /// The resolve command carries the stored user id and the uuid of the wrapped action.
        /// </summary>
        public HeroMessage GetResolveActionCommand(IPendingActionData actionStruct)
        {
            var userId = IdentityPreferences.GetIdentity("userId");
            var uuid = actionStruct.Action.uuid;

            return new CollectDailyLoginRewards(userId, uuid);
        }

        #endregion
    }

    /// <summary>
    /// Queued popup that passes the pending reward to the UI executor when run; Refresh calls
    /// Finish, ending the operation.
    /// </summary>
    public class DailyLoginRewardsPopupOperation : QueueablePopupOperation
    {
        private IDailyLoginRewardPresenter _reward;

        public DailyLoginRewardsPopupOperation(IDailyLoginRewardPresenter reward)
        {
            _reward = reward;
        }

        public override void Refresh()
        {
            Finish();
        }

        public override void Execute(IUIExecutor executor, IPopupFactory popupFactory)
        {
            executor.DailyLoginRewardsPendingActionExecuted(_reward);
        }
    }
}
