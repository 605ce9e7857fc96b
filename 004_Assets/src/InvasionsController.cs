using System;
using System.Collections.Generic;
using Hero.Models;
using Hero.Network;
using HeroUI;

// Holds the invasions (other players' armies to attack) that the user state offers, by their mission id,
// and the player's own name, which he must have chosen before he can invade.
public class InvasionsController : IModelObserver
{
	private const string KEYPATH_PLAYER = "user.player";

	private PopupFactory _popupFactory;
	private GameModel _gameModel;
	private Dictionary<int, Invasion> _invasionsReceived = new Dictionary<int, Invasion>();
	private string _playerName;
	private Action<string> _onTargetChanged;

	public void Init(PopupFactory popupFactory, GameModel gameModel)
	{
		_popupFactory = popupFactory;
		_gameModel = gameModel;
		// Only user.player is observed; its changes arrive in OnValueChanged.
		_gameModel.User.RegisterObserverForKeyPath(this, KEYPATH_PLAYER);
	}

	public void Destroy()
	{
		// Destroy may run without Init; _gameModel is then null.
		if (_gameModel != null)
		{
			_gameModel.User.UnRegisterObserver(this);
		}
		_gameModel = null;
		_popupFactory = null;
		_onTargetChanged = null;
	}

	public Dictionary<int, Invasion> _InvasionsReceived
	{
		get { return _invasionsReceived; }
	}

	public string _PlayerName
	{
		get { return _playerName; }
	}

	// called with the id of the shire whose invasion target was replaced
	public Action<string> _OnTargetChanged
	{
		get { return _onTargetChanged; }
		set { _onTargetChanged = value; }
	}

	public void LoadInvasions(Dictionary<string, ParsedInvasionTarget> invasions)
	{
		// Cleared first, so a null argument leaves no invasions rather than the old ones.
		_invasionsReceived.Clear();
		if (invasions == null)
		{
			return;
		}
		foreach (var invasion in invasions)
		{
			// Mission ids come as strings; a non-numeric key throws a FormatException, and keys
			// such as "7" and "07" collide, the later one winning.
			_invasionsReceived[Convert.ToInt32(invasion.Key)] = new Invasion(invasion.Value);
		}
	}

	// Replaces the enemy target of the shire's mission with another (force: before its replacement is free, paying
	// its price); the backend answers the shire's new mission, which the world map loads before the change is told.
	public void ReplaceTarget(string shireId, bool force, Action onSuccess)
	{
		var identity = IdentityPreferences.GetIdentity("userId", null);
		var request = new ReplaceMissionTarget(identity, shireId, force);

		GameFlowManager._NetworkPopupSender.SendWithDiff(request, _gameModel, () =>
		{
			// The world map is reloaded before listeners hear of the change, so they see the new
			// mission.
			Commands.CommandsFactory.ReloadWorldmapCommand().Execute();
			if (_onTargetChanged != null)
			{
				_onTargetChanged(shireId);
			}
			if (onSuccess != null)
			{
				onSuccess();
			}
		});
	}

	public void SetPlayerNameFromBackend(string name)
	{
		_playerName = name;
	}

	// Gives the player's name to onSuccess; a player without a name is asked to choose one first.
	public void GetPlayerName(Action<string> onSuccess, Action onCancel)
	{
		// The popup only appears when no name is known yet.
		if (!string.IsNullOrEmpty(_playerName))
		{
			onSuccess(_playerName);
			return;
		}
		// The lambda reads _playerName when it runs, after the popup's name has come back, not
		// now.
		_popupFactory.ShowNameInputPopup(() => onSuccess(_playerName), onCancel);
	}

	// Asks the backend for the player's new name: it answers the player with the name as it stored it (which comes
	// back through the user state's player), or why it refused the name (taken by another player, not allowed).
	public void SetPlayerName(string newName, Action<string> onSuccess, Action onNotAllowed, Action onNotAvailable, Action onInternalError)
	{
		var identity = IdentityPreferences.GetIdentity("userId", null);
		GameFlowManager._NetworkPopupSender.SendWithDiff(new UpdatePlayerName(identity, newName), _gameModel, () =>
		{
			// _playerName is read when the answer arrives, after the diff has updated it through
			// OnValueChanged.
			onSuccess(_playerName);
		}, onError: exception =>
		{
			var failed = exception as UpdatePlayerNameFailedException;
			if (failed == null)
			{
				// false: not a name failure, so it is not handled here; true marks it as handled.
				return false;
			}
			if (failed.IsTaken)
			{
				onNotAvailable();
			}
			else if (failed.IsNotAllowed)
			{
				onNotAllowed();
			}
			else
			{
				onInternalError();
			}
			return true;
		});
	}

	public void OnModelReloaded(IModel model)
	{
	}

	// the name the player chose comes back in the user state's player
	public void OnValueChanged(string keyPath, object value)
	{
		// A value that is not a player state, null included, leaves the name unchanged.
		ParsedPlayerState player = value as ParsedPlayerState;
		if (player != null)
		{
			_playerName = player.name;
		}
	}
}
