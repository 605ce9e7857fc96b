/*
 * Keeps boss timers and boss presenters in step with the user model. On construction, and whenever
 * the model reloads or the user.bosses key path changes, it cancels its scheduled timers and
 * schedules one per boss. Each timer raises OnStateChangeTimeout through
 * HandleOnStateChangeTimeout. GetBossForShire combines transient boss metadata with the stored
 * boss state, and Dispose unregisters the observers and cancels the timers.
 */
using System.Collections.Generic;
using Hero.Models;

namespace Hero.Controllers
{

	public class BossesController :IModelObserver
	{
		UserModel userModel;
		TimerController timerController;

		public System.Action OnStateChangeTimeout{get;set;}
		/// <summary>
		/// Ids of the timer events this controller scheduled, kept so they can be cancelled before
		/// rescheduling or on dispose.
		/// </summary>
		private List<string> timerIds;

		static string KEYPATH_BOSSES_TRANSIENT = "user.transientState.bosses";
		static string KEYPATH_BOSSES_STATE = "user.bosses";

		public BossesController(GameModel gameModel, TimerController timerController)
		{
			userModel = gameModel.User;

			this.timerController = timerController;
			timerIds = new List<string> ();

			userModel.RegisterObserver (this);
			
			userModel.RegisterObserverForKeyPath(this, KEYPATH_BOSSES_TRANSIENT);
			userModel.RegisterObserverForKeyPath(this, KEYPATH_BOSSES_STATE);

			ReplaceDataFromModel ();
		}

		public void Dispose()
		{
			userModel.UnRegisterObserver (this);
			userModel.UnRegisterObserverForKeyPath(this, KEYPATH_BOSSES_TRANSIENT);
			userModel.UnRegisterObserverForKeyPath(this, KEYPATH_BOSSES_STATE);
			UnScheduleTimers ();
		}

		void UnScheduleTimers()
		{
			if (timerIds != null) 
			{
				for(int i = 0; i < timerIds.Count; i++)
				{
					if(timerController != null) {
						timerController.UnScheduleEvent(timerIds[i]);
					}
				}
				timerIds.Clear();
			}
		}

		public void ReplaceDataFromModel()
		{
			if(userModel.ParsedUserSession != null)
			{
				UnScheduleTimers();
				Dictionary<string,ParsedBossState> bosses = userModel.ParsedUserSession.user.bosses;
				foreach(string key in bosses.Keys)
				{
					ParsedBossState state;
					if(bosses.TryGetValue(key, out state))
					{
						// Each id is the fixed prefix followed by the boss key, so every boss has
						// its own timer that can be cancelled by id.
						string eventID = TimerEventId() + key;
						
						// The delay is zero and the boss's nextSpawn is passed as the third
						// argument to the timer.
						timerController.ScheduleEvent(0f,HandleOnStateChangeTimeout,state.nextSpawn,eventID);
						timerIds.Add(eventID);
					}
				}
			}
		}
		public HeroUI.Presenter.Objects.IBossPresenter GetBossForShire(string id)
		{
			HeroUI.Presenter.Objects.IBossPresenter iBoss = null;
			Dictionary<string,BossMetaData> transientbosses = userModel.ParsedUserSession.user.transientState.bosses;
			if (transientbosses != null && transientbosses.Count > 0) 
			{
				//bosses in transientState
				KeyValuePair<string, BossMetaData> pair = HeroLinq.Enumerable.FirstOrDefault (transientbosses,
					b => b.Value.shireId == id);
				
				ParsedBossState state;
				// The pair comes from the first transient boss whose shireId matches; with no
				// match it is the default pair with a null key. In that case, or when no stored
				// state exists for the key, wins and nextSpawn fall back to zero, and a presenter
				// is still built from the pair.
				if(string.IsNullOrEmpty(pair.Key) || !userModel.ParsedUserSession.user.bosses.TryGetValue(pair.Key,out state))
				{
					state = new ParsedBossState ();
					state.wins = 0;
					state.nextSpawn = 0;
					DebugLog.Warning("No transientState boss data for shire id ='{0}'", id);
				}

				iBoss = new HeroUI.Presenter.Objects.BossPresenter (pair.Key, pair.Value,state);
			}

			// A null result happens only when the transient boss dictionary is null or empty.
			if (iBoss == null) {
				DebugLog.Warning(
					"No transientState boss data for shire id ='{0}'", id);
			}
			return iBoss;
		}
		string TimerEventId()
		{
			return "BossStateChange_";
		}

		public void HandleOnStateChangeTimeout()
		{
			if (this.OnStateChangeTimeout != null)
			{
				this.OnStateChangeTimeout();
			}
		}

		public void OnModelReloaded (IModel model)
		{
			ReplaceDataFromModel ();
		}

		public void OnValueChanged (string keyPath, object Value)
		{
			// Changes on the transient boss path are received but do not reschedule timers; only
			// user.bosses does.
			if (keyPath.Equals (KEYPATH_BOSSES_STATE)) {
				ReplaceDataFromModel ();
			}
		}

	}
}
