/*
 * Reads and updates the pending actions stored on the user session. PendingActionType is a closed
 * set of four string-backed values that filter those actions by their actionType string. The
 * controller returns matching actions as new arrays, and it can change one action's state in place
 * on the model. A null pendingActions array yields an empty result, or no change.
 */
namespace Hero.Controllers
{
    using System;
    using Hero.Models;

    public sealed class PendingActionType
    {
        /// <summary>
        /// The private constructor limits the type to the static instances below. Matching against
        /// actions is done on the ActionType string.
        /// </summary>
        private PendingActionType(string actionType) { ActionType = actionType;}
        
        public static readonly PendingActionType DAILY_LOGIN_REWARD = new PendingActionType("dailyLoginReward");
        public static readonly PendingActionType LEADERBOARD_REWARDS = new PendingActionType("leaderboardSeasonReward");
        public static readonly PendingActionType SUBSCRIPTION_REWARDS = new PendingActionType("subscriptionReward");
        public static readonly PendingActionType SUBSCRIPTION_ENDED = new PendingActionType("subscriptionEnded");
        
        public string ActionType { get; private set; }
    }
    
    public class PendingActionsController
    {
        private UserModel _userModel;

        // Constructor
        public PendingActionsController(UserModel userModel)
        {
            _userModel = userModel;
        }
        
        /// Get pending actions for the given type
        /// <param name="actionType">PendingAction type</param>
        /// <returns>Array of PendingActions</returns>
        public ParsedPendingAction[] GetPendingActions(PendingActionType actionType)
        {
            // The default is an empty array, so callers never receive null.
            ParsedPendingAction[] actions = new ParsedPendingAction[0];
            if (_userModel.ParsedUserSession.user.pendingActions != null)
            {
                // FindAll builds a new array, but its elements are the same action objects held in
                // the session.
                actions = Array.FindAll(_userModel.ParsedUserSession.user.pendingActions, _ => _.actionType == actionType.ActionType);
            }
            return actions;
        }
        
        /// Get pending actions for the given types
        /// <param name="actionTypes">Array of PendingAction types</param>
        /// <returns>Array of PendingActions</returns>
        public ParsedPendingAction[] GetPendingActions(PendingActionType[] actionTypes)
        {
            ParsedPendingAction[] actions = new ParsedPendingAction[0];
            if (_userModel.ParsedUserSession.user.pendingActions != null)
            {
                // Keeps each action whose type equals any entry in actionTypes. For example,
                // passing DAILY_LOGIN_REWARD and SUBSCRIPTION_REWARDS returns both kinds, while an
                // empty actionTypes array returns nothing.
                actions = Array.FindAll(_userModel.ParsedUserSession.user.pendingActions,
                    matchAction => Array.Find(actionTypes,
                                       matchType => matchType.ActionType.Equals(matchAction.actionType)) != null);
            }
            return actions;
        }
        
        /// Change the state of the given pending action
        /// <param name="uuid">PendingAction.Id</param>
        /// <param name="state">New PendingActionState</param>
        public void SetPendingActionToState(string uuid, PendingActionState state)
        {
            if (_userModel.ParsedUserSession.user.pendingActions != null)
            {
                // Takes the first action with this uuid; an unknown uuid changes nothing.
                ParsedPendingAction parsedPendingAction = Array.Find(_userModel.ParsedUserSession.user.pendingActions, _ => _.uuid == uuid);
                if (parsedPendingAction != null)
                {
                    // Mutates the object inside the session array, so later reads of the user
                    // model see the new state.
                    parsedPendingAction.state = state;
                }
            }
        }
    }
}
