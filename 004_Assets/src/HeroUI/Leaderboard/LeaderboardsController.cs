/*
 * Serves leaderboard data and drives the claiming of leaderboard season rewards. Read calls for
 * profiles, monthly leaderboards and rankings go straight to the game server with the caller's
 * callbacks. Reward claiming runs one request at a time. ClaimPendingRewards and the season-ended
 * response feed unclaimed "leaderboardSeasonReward" actions into _pendingTransactions, with
 * duplicates removed by uuid. TryPollNextTransaction sends one collect request while _isPolling is
 * set; OnTransactionFinished clears it, marks claimed actions and polls again, raising
 * OnAllTransactionsFinished once the queue is empty. ClaimPendingRewards also arms timers that end
 * the season on the server and announce new seasons.
 */
namespace HeroUI.Leaderboard
{
    using Hero.Controllers;
    using Hero.Models;
    using Hero.Network;

    using System;
    using System.Collections.Generic;
    using Commands;

    using UnityEngine;
    using Alsanor.LitJSON;

    public class LeaderboardsController : IModelObserver
    {
        private const string BOARDTYPE_GLOBAL = "global";

        /// <summary>
        /// Same string as PendingActionType.LEADERBOARD_REWARDS, so actions fetched through that
        /// type pass the filter in QueuePendingAction.
        /// </summary>
        private const string PENDING_ACTION_LEADERBOARD_REWARDS = "leaderboardSeasonReward";
        private const string PENDING_TRANSACTION_OPEN = "unclaimed";
        /// <summary>
        /// Only a result in this state counts as done in OnTransactionFinished; any other state
        /// re-queues the transaction.
        /// </summary>
        private const string PENDING_TRANSACTION_FINISHED = "claimed";
        
        private GameModel _gameModel;
        private TimerController _timerController;
        private NetworkController _networkController;
        private ResourceController _resourceController;
        private PendingActionsController _pendingActionsController;
        /// <summary>
        /// Set only through SetConfig. CurrentUserSeasonState checks it for null, but
        /// IsSeasonRunning, CheckNewSeason, ClaimPendingRewards and GetGlobalLeaderboard read it
        /// directly, so SetConfig has to come first.
        /// </summary>
        private ParsedLeaderboardConfig _config;
        
        /// <summary>
        /// Holds the uuids of actions that are queued or in flight. An id is added on enqueue and
        /// removed only when its request finishes, so the same action cannot be queued twice while
        /// its request is pending.
        /// </summary>
        private HashSet<string> _enqueuedPendingActions;
        private Queue<PendingLeaderboardTransaction> _pendingTransactions;
        /// <summary>
        /// The transaction whose request is in flight. It is put back on the queue when the server
        /// has not finished it.
        /// </summary>
        private PendingLeaderboardTransaction _currentTransaction;
        /// <summary>
        /// True from dequeue until OnTransactionFinished, which keeps the server at one collect
        /// request at a time.
        /// </summary>
        private bool _isPolling;
        
        public ParsedLeaderboardConfig CurrentConfig { get; private set; }
        
        /// <summary>
        /// Raised with the server result and the action each time a collect comes back in the
        /// claimed state.
        /// </summary>
        public Action<ParsedLeaderboardTransactionResult, ParsedPendingAction> OnTransactionRewards;
        public Action<string> OnNewSeasonStarted;
        public Action OnAllTransactionsFinished;

        public LeaderboardsController(
            GameModel gameModel,
            NetworkController networkController,
            TimerController timerController,
            ResourceController resourceController,
            PendingActionsController pendingActionsController)
        {
            _gameModel = gameModel;
            _resourceController = resourceController;
            _pendingActionsController = pendingActionsController;
            // Registered with the user model, although both observer callbacks are empty.
            gameModel.User.RegisterObserver(this);
            _networkController = networkController;
            _timerController = timerController;
            _pendingTransactions = new Queue<PendingLeaderboardTransaction>();
            _enqueuedPendingActions = new HashSet<string>();
        }

        public void Dispose()
        {
            _gameModel.User.UnRegisterObserver(this);
        }
        
        public void SetConfig(ParsedLeaderboardConfig config)
        {
            _config = config;
        }

        public ParsedLeaderboardConfig GetLeaderboardConfig()
        {
            return _config;
        }

        public void OnModelReloaded(IModel model)
        {
            
        }

        public void OnValueChanged(string keyPath, object Value)
        {
            
        }

        public string UserId
        {
            // Read from stored preferences on every access; null when no id is stored.
            get { return IdentityPreferences.GetIdentity(IdentityPreferences.Keys.userId, null); }
        }

        public string GetPlayerName()
        {
            return _gameModel.User.ParsedUserSession.user.player.name;
        }

        public void GetPlayerProfile(string userId, Action<PlayerProfile> onLoadProfile, Action<Exception> onError)
        {
            // Wraps the batch call. The response is keyed first by "profiles" and then by user id.
            // When the "profiles" key is absent, onLoadProfile is never called.
            GetPlayerProfiles(new[] {userId}, delegate(Dictionary<string, Dictionary<string, PlayerProfile>> profilesResponse)
            {
                if (profilesResponse.ContainsKey("profiles"))
                {
                    Dictionary<string, PlayerProfile> profiles = profilesResponse["profiles"];

                    if (profiles != null && profiles.Count > 0)
                    {
                        PlayerProfile playerProfile = null;
                        // A missing id leaves playerProfile null, so the callback receives null.
                        profiles.TryGetValue(userId, out playerProfile);
                        onLoadProfile(playerProfile);
                    }
                    else
                    {
                        onLoadProfile(null);
                    }
                }
            }, onError);
        }

        public void GetPlayerProfiles(string[] userIds, Action<Dictionary<string, Dictionary<string, PlayerProfile>>> onLoadProfiles, Action<Exception> onError)
        {
            var request = new RequestPlayerProfiles(UserId, userIds);
            _networkController.GameServer.SendAsync(request, onLoadProfiles, onError);
        }

        public void GetMonthlyGlobalLeaderboard(Action<MonthlyRankings> onLoadLeaderBoards, Action<Exception> onError)
        {
            CurrentConfig = GetLeaderboardConfig();
            // With no config the null-conditionals leave both values null, and the error callback
            // is used instead of a request.
            ParsedIndividualLeaderboardConfig leaderboard = CurrentConfig?.GetLeaderboard(BOARDTYPE_GLOBAL);
            var currentSeasonConfig = CurrentConfig?.GetCurrentSeasonForLeaderboard(leaderboard);
            if (currentSeasonConfig != null)
            {
                // Requests by the leaderboard's id, not by the "global" type string.
                GetMonthlyLeaderboard(leaderboard.id, onLoadLeaderBoards, onError);
            }
            else
            {
                onError?.Invoke(new Exception("No season available, leaderboard is closed!"));
            }
        }
        
        public ParsedIndividualLeaderboardConfig GetGlobalLeaderboard()
        {
            return _config.GetLeaderboard(BOARDTYPE_GLOBAL);
        }

        public void GetMonthlyLeaderboard(string boardType, Action<MonthlyRankings> onLoadLeaderBoards, Action<Exception> onError)
        {
            var request = new RequestLeaderboard(UserId, boardType);
            _networkController.GameServer.SendAsync(request, onLoadLeaderBoards, onError);
        }

        public ParsedSeasonState CurrentUserSeasonState()
        {
            if (_config != null)
            {
                ParsedSeasonConfig currentSeason = _config.GetCurrentSeasonForLeaderboard(BOARDTYPE_GLOBAL);
                if (currentSeason != null)
                {
                    return UserSeasonState(currentSeason.id);
                }
            }

            return null;
        }

        public ParsedSeasonState UserSeasonState(string seasonId)
        {
            ParsedSeasonState userSeasonState = null;
            // A null or empty season id returns a fresh blank state with bracket and points
            // already created. Otherwise the result is the user's stored state, or null when the
            // user has none for that season.
            if (!string.IsNullOrEmpty(seasonId))
            {
                _gameModel.User.ParsedUserSession.user.leaderboard.global.seasons.TryGetValue(
                    seasonId,
                    out userSeasonState);
            }
            else
            {
                userSeasonState = new ParsedSeasonState();
                userSeasonState.bracket = new ParsedSeasonBracket();
                userSeasonState.points = new ParsedSeasonPoints();
            }
            return userSeasonState;
        }

        public bool IsSeasonRunning()
        {
            ParsedSeasonConfig currentSeason = _config.GetCurrentSeasonForLeaderboard(BOARDTYPE_GLOBAL);
            return (currentSeason != null);
        }

        private void FinishSeason()
        {
            var command = new LeaderboardSeasonEnded(UserId);
            // Tells the server the season ended. Any pending actions in the response go through
            // the reward queue, and errors are ignored.
            _networkController.GameServer.SendAsync(command, (LeaderboardSeasonEndedResponse transactionResult) =>
            {
                DebugLog.AddBreadcrumb("[Network Leaderboard Season Ended] Got Response for:" + command.Endpoint + ". Payload:" + JsonMapper.ToJson (command.Payload).ToString());

                if (transactionResult != null)
                {
                    if (transactionResult.pendingActions != null)
                    {
                        foreach (var contentReward in transactionResult.pendingActions)
                        {
                            QueuePendingAction(contentReward);
                        }
                    }
                }
            }, _ =>
            {
                // Empty onError callback
            });
        }

        public void CheckNewSeason()
        {
            var featuresController = GameFlowManager._FeaturesUnlockController;
            // New-season announcements are gated behind the Invasions feature.
            if (featuresController.IsFeatureUnlocked(FeatureType.Invasions))
            {
                foreach (string leaderboardGroupKey in _config.seasons.Keys)
                {
                    var seasonConfig = _config.GetCurrentSeasonForGroup(leaderboardGroupKey);
                    if (seasonConfig != null && seasonConfig.IsSeasonActive())
                    {
                        // The PlayerPrefs flag persists across sessions, so OnNewSeasonStarted
                        // fires at most once per season id on this device. For example, season
                        // "s5" uses the key "season_started_s5".
                        string playerPrefsKey = "season_started_" + seasonConfig.id;
                        if (!PlayerPrefs.HasKey(playerPrefsKey))
                        {
                            PlayerPrefs.SetInt(playerPrefsKey, 1);
                            OnNewSeasonStarted(seasonConfig.id);
                        }
                    }
                }
            }
        }

        public void ClaimPendingRewards()
        {
            int count = 0;
            // Each queued action may start a request immediately when nothing is in flight.
            foreach (var pendingAction in _pendingActionsController.GetPendingActions(PendingActionType.LEADERBOARD_REWARDS))
            {
                count++;
                QueuePendingAction(pendingAction);
            }

            if (count == 0)
            {
                // With nothing to claim, listeners are told at once that all transactions are
                // done.
                OnAllTransactionsFinished();
            }

            // Finish season if it ended, otherwise schedule end of season
            ParsedSeasonConfig currentSeason = _config.GetCurrentSeasonForLeaderboard(BOARDTYPE_GLOBAL);
            if (currentSeason != null)
            {
                // Unscheduling first keeps repeated calls from stacking timers. At the season's
                // end time the timer runs FinishSeason.
                _timerController.UnScheduleEvent("seasonFinished");
                _timerController.ScheduleEvent(0, SeasonFinishedTick, (double) currentSeason.end, "seasonFinished");
            }

            // Schedule start of next season
            ParsedSeasonConfig nextSeason = _config.GetNextSeasonForLeaderboard(BOARDTYPE_GLOBAL);
            if (nextSeason != null)
            {
                _timerController.UnScheduleEvent("seasonStarted");
                // At the next season's start time the timer runs CheckNewSeason.
                _timerController.ScheduleEvent(0, SeasonStartedTick, (double) nextSeason.start, "seasonStarted");
            }
        }

        public void UnScheduleEvents()
        {
            _timerController.UnScheduleEvent("seasonFinished");
            _timerController.UnScheduleEvent("seasonStarted");
        }

        private void SeasonFinishedTick()
        {
            FinishSeason();
        }

        private void SeasonStartedTick()
        {
            CheckNewSeason();
        }

        private void QueuePendingAction(ParsedPendingAction pendingAction)
        {
            // Drops other action types and actions already claimed.
            if (pendingAction.actionType == PENDING_ACTION_LEADERBOARD_REWARDS &&
                pendingAction.state != PendingActionState.Claimed)
            {
                if (!_enqueuedPendingActions.Contains(pendingAction.uuid))
                {
                    _pendingTransactions.Enqueue(new PendingLeaderboardTransaction { pendingAction = pendingAction });
                    _enqueuedPendingActions.Add(pendingAction.uuid);
                }
                // Called even when the uuid was already queued, so an idle queue still gets
                // started. While a request is in flight this does nothing.
                TryPollNextTransaction();
            }
        }

        private void StartPollingTransactions()
        {
            TryPollNextTransaction();
        }

        private void TryPollNextTransaction()
        {
            // Starts the next request only when none is in flight. Completions re-enter here
            // through OnTransactionFinished.
            if (!_isPolling && _pendingTransactions.Count > 0)
            {
                _isPolling = true;
                _currentTransaction = _pendingTransactions.Dequeue();
                SendCollectRewards(_currentTransaction);
            }
            else if (!_isPolling)
            {
                OnAllTransactionsFinished();
            }
        }

        private void SendCollectRewards(PendingLeaderboardTransaction transaction)
        {
            // The leaderboard id and season id are read from the action's details and cast to
            // string.
            string boardType = (string)transaction.pendingAction.details["leaderboardId"];
            string _pendingActionId = transaction.pendingAction.uuid;
            string seasonId = (string)transaction.pendingAction.details["seasonId"];
            
            var request = new CollectLeaderboardRewards(UserId, boardType, seasonId, _pendingActionId); 

            SendCollectRewardsRequest(request, results =>
            {
                OnTransactionFinished(true, results, transaction.pendingAction);
            }, (error) =>
            {
                // A failed request releases polling and moves on without re-queuing the action.
                OnTransactionFinished(false, null, transaction.pendingAction);
                DebugLog.Warning("Collect rewards error: {0}", error.Message);
            });
        }

        private void OnTransactionFinished(bool successful, ParsedLeaderboardTransactionResult transactionResult, ParsedPendingAction pendingAction)
        {
            _isPolling = false;
            _enqueuedPendingActions.Remove(pendingAction.uuid);

            if (successful)
            {
                // A claimed result updates the model so later claims skip this action, then hands
                // the result to listeners.
                if (transactionResult.state == PENDING_TRANSACTION_FINISHED)
                {
                    _pendingActionsController.SetPendingActionToState(pendingAction.uuid, PendingActionState.Claimed);
                    OnTransactionRewards(transactionResult, pendingAction);
                }
                else if (!_enqueuedPendingActions.Contains(_currentTransaction.pendingAction.uuid)) // Transaction not finished, enqueue again
                {
                    // An unfinished transaction goes to the back of the queue, so it is polled
                    // again after any others waiting.
                    _pendingTransactions.Enqueue(_currentTransaction);
                    _enqueuedPendingActions.Add(_currentTransaction.pendingAction.uuid);
                }
            }

            TryPollNextTransaction();
        }


        /// <summary>
        /// Maps each ranking type to a server category; trophies and monthly both use "global". A
        /// type missing from this map makes RefreshRankings do nothing, with neither callback
        /// called.
        /// </summary>
        private Dictionary<LeaderboardRankingType, string> rankingType2RequestCategory = new Dictionary<LeaderboardRankingType, string>
        {
            {LeaderboardRankingType.trophies, "global"},
            {LeaderboardRankingType.medals, "pvp_medals"},
            {LeaderboardRankingType.armyScore, "armyscore"},
            {LeaderboardRankingType.skulls, "pvse_medals"},
            {LeaderboardRankingType.monthly, "global"}
        };

        public void RefreshRankings(LeaderboardRankingType rankingType, Action<RankingResults> onResults, Action<Exception> onError)
        {
            if (rankingType2RequestCategory.ContainsKey(rankingType))
            {
                var rankingCategory = rankingType2RequestCategory[rankingType];
                var request = new RequestRanking(UserId, rankingCategory);
                
                SendRankingRequest(request, onResults, onError);
            }
        }
        
        /// <summary>
        /// Sends a call to collect leaderboard rewards
        /// </summary>
        private void SendCollectRewardsRequest(CollectLeaderboardRewards command, Action<ParsedLeaderboardTransactionResult> onResults, Action<Exception> onError)
        {
            _networkController.GameServer.SendAsync<ParsedLeaderboardTransactionResult>(command, (transactionResult) =>
            {
                DebugLog.AddBreadcrumb("[Network Collect Rewards Leaderboard] Got Response for:" + command.Endpoint + ". Payload:" + JsonMapper.ToJson (command.Payload).ToString());

                if (transactionResult != null)
                {
                    // The caller gets the result before the state diff is applied, so it sees the
                    // model as it was before this collect.
                    onResults(transactionResult);
                    var stateDiff = transactionResult.stateDiff;
                    if (stateDiff != null && stateDiff.resources != null)
                    {
                        // Resource notifications are paused only when the diff carries resources;
                        // they are not resumed in this method.
                        _resourceController.PausedResourceNotifications = true;
                    }

                    if (transactionResult.stateDiff != null)
                    {
                        // Applies the diff, notifies observers and reloads the safe controllers,
                        // in the same order as the other diff handlers.
                        transactionResult.stateDiff.applyToUserState(_gameModel.User.ParsedUserSession.user, _gameModel);
                        _gameModel.User.NotifyModelReloaded();
                        CommandsFactory.ReloadSafeControllersCommand().Execute();
                    }
                }
            }, onError);
        }

        private void SendRankingRequest(RequestRanking command, Action<RankingResults> onResults, Action<Exception> onError)
        {
            _networkController.GameServer.SendAsync<RankingResults>(command, (RankingResults rankingResults) =>
            {
                DebugLog.AddBreadcrumb("[Network Leaderboard] Got Response for:" + command.Endpoint + ". Payload:" + JsonMapper.ToJson (command.Payload).ToString());

                if (rankingResults != null)
                {
                    // A null response or a null ranking calls neither onResults nor onError.
                    if (rankingResults.ranking != null)
                    {
                        onResults(rankingResults);
                    }
                }
            }, onError);
        }
    }
}
