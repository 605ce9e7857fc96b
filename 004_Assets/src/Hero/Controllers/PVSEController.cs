/*
 * Tracks the PvSE battle mode's access state and keeps a timer for its next state change. On
 * construction and on each model reload, the controller refreshes the PVSEPresenter from the game
 * model and clears the "PVSEStateChange" timer. It then rearms the timer for the stored
 * stateChangeTimestamp when the state is Assault, or Open with time left. When the timer fires
 * during Assault, the local model is switched to Open with a new timestamp. OnStateChangeTimeout
 * is raised after every timeout. MountAssault sends the assault request, then reloads the world
 * map and the timer from the updated state.
 */
using HeroUI.Presenter.Objects;
using System;
using UnityEngine;
using Hero.Models;
using Hero.Network;
using HeroLinq;

namespace Hero.Controllers
{
public class PVSEController : IModelObserver
{
	public static string	PVSE_STATE_KEYPATH = "user.world.pvseBattleMode";

	private GameModel gameModel;
	private NetworkController networkController;
	private TimerController timerController;
	private HeroUI.Presenter.Objects.PVSEPresenter presenter;

	public PVSEController(GameModel gameModel, TimerController timerController, NetworkController networkController, FeatureController featureController)
	{
		this.gameModel = gameModel;
		this.networkController = networkController;
		this.timerController = timerController;
		// The presenter is given this controller as well as the model, so it can reach back into
		// it.
		this.presenter = new HeroUI.Presenter.Objects.PVSEPresenter (gameModel, featureController, this);
		this.gameModel.User.RegisterObserver (this);
		// Initial sync. It returns early and schedules nothing if the session is not loaded yet.
		this.ReplaceDataFromModel ();
	}

	public Action	OnStateChangeTimeout { get; set; }

	public void	Dispose ()
	{
		this.gameModel.User.UnRegisterObserver (this);
	}
	public int NextStateChangeTimestamp ()
	{
		// Holds a Unix timestamp in the same unit as HeroTime.UtcNowUnix, which SwitchState uses
		// to set it.
		return this.gameModel.User.ParsedUserSession.user.world.pvseBattleMode.stateChangeTimestamp;
	}

	public void ReplaceDataFromModel ()
	{		
		if (this.gameModel.User.ParsedUserSession == null)
			return;

		// Always cleared before the state is re-evaluated, so at most one state-change event
		// exists under this id.
		this.timerController.UnScheduleEvent (this.TimerEventId ());
		this.presenter.UpdateFromGameModel ();
		// Schedules for Assault in any case, and for Open only while StateTimer is positive. For
		// example, Open with StateTimer 0 leaves no timer.
		if (this.presenter.AccessState == PVSEAccessState.Assault || (this.presenter.AccessState == PVSEAccessState.Open && this.presenter.StateTimer > 0))
		{
			DebugLog.Info ("Scheduling PVSE state change timer in: {0}", this.presenter.StateTimer);
			// The event is keyed to the stored stateChangeTimestamp. The presenter's StateTimer
			// only decides whether to schedule and feeds the log.
			this.timerController.ScheduleEvent (0f, this.HandleOnStateChangeTimeout, this.NextStateChangeTimestamp (), this.TimerEventId ());
		}
		else
		{
			DebugLog.Info ("Not scheduling any PVSE state change, because we're in 'Open' mode with an expired timer : {0}", this.presenter.StateTimer);			
		}
	}
	private string TimerEventId ()
	{
		return "PVSEStateChange";
	}

	/// <summary>
	/// Changes only the local model; no request is sent. Any state other than Assault or Open
	/// leaves accessState as it is but still notifies observers.
	/// </summary>
	private void	SwitchState (PVSEAccessState state)
	{
		if (state == PVSEAccessState.Assault)
		{
			gameModel.User.ParsedUserSession.user.world.pvseBattleMode.accessState = "ASSAULT";
		}else if (state == PVSEAccessState.Open)
		{	
			gameModel.User.ParsedUserSession.user.world.pvseBattleMode.accessState = "OPEN";

			// Calculate the next change state timestamp. 
			var futureEvent = gameModel.User.ParsedUserSession.user.futureEvents.FirstOrDefault (ev=>ev.eventType.Equals("pvseTimeout"));
			if (futureEvent != null)
			{
				// Server found the right future event with the next timestamp.
				DebugLog.Info ("PVSE state changed to: {0}. FutureEvent found : {1}", state, futureEvent.createdAt);
				gameModel.User.ParsedUserSession.user.world.pvseBattleMode.stateChangeTimestamp = futureEvent.createdAt;
			}else
			{
				// Set next change state timestamp to ten seconds from now.
				DebugLog.Info ("PVSE state changed to: {0}. No futureEvent found. Defaulting to +10s", state);
				// Fallback of ten seconds after now, for example now 1000 gives 1010. Once
				// observers reload, this arms a short timer for the next check.
				gameModel.User.ParsedUserSession.user.world.pvseBattleMode.stateChangeTimestamp = HeroTime.UtcNowUnix + 10;
			}			
		}

		DebugLog.Info ("PVSE state changed to: {0}. Notifying model observers.", state);
		// Notifies the user model's observers. This controller is one of them, so OnModelReloaded
		// re-runs ReplaceDataFromModel against the new state.
		gameModel.User.NotifyModelReloaded ();
	}

	public void	HandleOnStateChangeTimeout ()
	{
		DebugLog.Info ("PVSE state change timeout ! Current State: {0}", presenter.AccessState);

		// Only Assault switches state locally. An Open timeout just forwards to the callback.
		if (presenter.AccessState == PVSEAccessState.Assault)
		{
			SwitchState (PVSEAccessState.Open);
		}
		if (OnStateChangeTimeout != null)
			OnStateChangeTimeout ();
	}

	public void MountAssault (IPVSELevelPresenter selectedLevel, Action onFinished)
	{
		var uuid = IdentityPreferences.GetIdentity (IdentityPreferences.Keys.userId, null);
		var request = new MountPvseAssault (uuid, selectedLevel.Id);

		GameFlowManager._NetworkPopupSender.SendWithDiff (request, gameModel, delegate {
			// The world map is rebuilt from the user's world and the transient bosses before the
			// timer is re-evaluated.
			GameFlowManager._WorldMapController.LoadFromUserState (gameModel.User.ParsedUserSession.user.world, gameModel.User.ParsedUserSession.user.transientState.bosses);
			ReplaceDataFromModel ();
			if (onFinished != null)
			{
				onFinished();
			}
		}, milliseconds:5000);
	}

	public void OnModelReloaded (IModel model)
	{
		ReplaceDataFromModel ();
	}

	/// <summary>
	/// Key-path changes are ignored; this controller reacts only to full reloads.
	/// </summary>
	public void OnValueChanged (string keyPath, object Value)
	{
		
	}
}
}
