using System;
using Hero.Controllers;
using Hero.Models;
using Hero.Network;

/// <summary>
/// Keeps the pending action of the given types that its delegate picks as the current one (refreshed when the
/// user's state or its pending actions change), and claims it: the action is marked claimed and the delegate's
/// resolve command is sent; once the backend confirms, the claimed action's data is handed back.
/// </summary>
public class PendingActionConsumer : IModelObserver, IDisposable
{
	private const string PENDING_ACTIONS_KEY_PATH = "user.pendingActions";

	private GameModel _gameModel;
	private NetworkController _networkController;
	private PendingActionsController _pendingActionsController;
	private IPendingActionConsumerDelegate _delegate;
	private PendingActionType[] _actionTypes = new PendingActionType[0];

	public IPendingActionData CurrentPendingActionData { get; private set; }

	public void InitDependencies(GameModel gameModel, NetworkController networkController, PendingActionsController pendingActionsController, IPendingActionConsumerDelegate consumerDelegate)
	{
		_gameModel = gameModel;
		_networkController = networkController;
		_pendingActionsController = pendingActionsController;
		_delegate = consumerDelegate;
	}

	/// <summary>
	/// Call InitDependencies first, because this registers on _gameModel.User and refreshes at
	/// once.
	/// </summary>
	public void Init(PendingActionType[] actionTypes)
	{
		_actionTypes = actionTypes;
		_gameModel.User.RegisterObserver(this);
		_gameModel.User.RegisterObserverForKeyPath(this, PENDING_ACTIONS_KEY_PATH);
		RefreshCurrentPendingAction();
	}

	public void ClaimPendingAction(Action<IPendingActionData> onClaimed)
	{
		var actionData = CurrentPendingActionData;
		if (actionData == null)
		{
			return;
		}

		// The action is marked claimed and the current action recomputed before the send, not
		// after the server replies.
		_pendingActionsController.SetPendingActionToState(actionData.Action.uuid, PendingActionState.Claimed);
		RefreshCurrentPendingAction();

		_networkController.PopupSender.SendWithDiff(_delegate.GetResolveActionCommand(actionData), _gameModel, () =>
		{
			if (onClaimed != null)
			{
				// This is the action captured before the refresh, not the current one.
				onClaimed(actionData);
			}
		});
	}

	public void Dispose()
	{
		if (_gameModel != null)
		{
			_gameModel.User.UnRegisterObserver(this);
		}
		_gameModel = null;
		_delegate = null;
		CurrentPendingActionData = null;
	}

	public void OnModelReloaded(IModel model)
	{
		RefreshCurrentPendingAction();
	}

	public void OnValueChanged(string keyPath, object Value)
	{
		RefreshCurrentPendingAction();
	}

	private void RefreshCurrentPendingAction()
	{
		// Cleared first, so every early return leaves no current action, as before user or config
		// is initialized or after Dispose.
		CurrentPendingActionData = null;
		if (_gameModel == null || !_gameModel.User.IsInitialized || !_gameModel.Config.IsInitialized)
		{
			return;
		}

		// _actionTypes is an empty array until Init sets it.
		var actions = Array.FindAll(_pendingActionsController.GetPendingActions(_actionTypes), _delegate.ActionFilter);
		if (actions.Length == 0)
		{
			return;
		}

		var nextAction = _delegate.GetNextAction(actions);
		if (nextAction != null)
		{
			CurrentPendingActionData = _delegate.GetActionData(nextAction);
		}
	}
}
