/*
 * Exposes the PvSE battle mode to the UI by reading user session state and config from GameModel.
 * It keeps one PVSELevelPresenter per configured level in a cache keyed by level id. The
 * constructor subscribes to the controller's state-change timeout and to the user model, both for
 * reloads and for the PVSE state key path, then runs UpdateFromGameModel once. Each later reload
 * or state change reruns it, which refreshes the cached level presenters in config order instead
 * of replacing them. Timeout events fan out to observers added through
 * RegisterForStateChangeTimeout. Access, timer and open checks compare the server state's
 * timestamp with HeroTime.UtcNowUnix.
 */
using System;
using System.Collections.Generic;
using HeroLinq;
using Hero.Controllers;
using Hero.Models;
using HeroUI.Presenter.Observers;
using BattleLogic.Units;

namespace HeroUI.Presenter.Objects
{
	public class PVSEPresenter : IPVSEPresenter, IModelObserver 
	{
		/// <summary>
		/// Found lazily by ShireId on first read and reused afterwards.
		/// </summary>
		private ParsedPointOfInterestConfig poi;
		private PVSEController controller;
		private List<IPVSEStateChangeObserver> observers;
		private GameModel GameModel;
		/// <summary>
		/// Null until UpdateFromGameModel succeeds, or when the session has no PvSE state; most
		/// getters below treat null as defaults (Open, 0, empty, 0 wins).
		/// </summary>
		private ParsedPVSEBattleMode pvseBattleState;
		private ParsedPVSEBattleModeConfig pvseBattleConfig;
		/// <summary>
		/// Null until the first successful UpdateFromGameModel; entries are created once per level
		/// id and then only updated, never removed.
		/// </summary>
		private Dictionary<string, PVSELevelPresenter> cachedLevelPresenters;
		
		public PVSEPresenter (GameModel gameModel, FeatureController featureController, PVSEController controller)
		{
			observers = new List<IPVSEStateChangeObserver>();
			GameModel = gameModel;
			this.featureController = featureController;
			this.controller = controller;
			// The presenter's handler is added with +=, so it runs alongside any other handler
			// attached to the controller's delegate.
			this.controller.OnStateChangeTimeout += HandleStateChangeTimeout;
			
			// Registers for whole-model reloads (OnModelReloaded) and, on the next line, for
			// changes at the PVSE state key path (OnValueChanged); both lead to
			// UpdateFromGameModel.
			GameModel.User.RegisterObserver(this);
			GameModel.User.RegisterObserverForKeyPath(this, PVSEController.PVSE_STATE_KEYPATH);
			// Builds the level cache immediately if the session and config are already
			// initialized; otherwise the cache stays null until a later model callback.
			UpdateFromGameModel();
		}
		
		private FeatureController featureController { get; set; }
		
		private void HandleStateChangeTimeout()
		{
			DebugLog.Info("HandleStateChangeTimeout");
			// Iterates a copy so an observer can unregister itself from inside
			// OnStateChangeTimeout without changing the list being enumerated.
			foreach (var obs in new List<IPVSEStateChangeObserver>(observers))
			{
				if (obs != null)
				{
					obs.OnStateChangeTimeout();
				}
			}
		}

		public Action OnMountAssault { get; set; }

		public void RegisterForStateChangeTimeout(IPVSEStateChangeObserver listener)
		{
			// The Contains check keeps each listener at most once, so a repeated registration does
			// not cause double notifications.
			if (!observers.Contains(listener))
			{
				DebugLog.Info("Registering {0} for state change timeouts", listener);
				observers.Add(listener);
			}
		}
		
		public void UnRegisterForStateChangeTimeout(IPVSEStateChangeObserver listener)
		{
			if (observers.Contains(listener))
			{
				DebugLog.Info("UnRegistering {0} for state change timeouts", listener);
				observers.Remove(listener);
			}
		}
		
		public bool IsFeatureUnlocked
		{
			// A missing feature controller counts as locked.
			get { return featureController != null && featureController.IsFeatureUnlocked(FeatureType.BrigandIsland); }
		}

		public bool IsVisualActive
		{
			// Active only when the feature is unlocked and either the open time has been reached
			// or the state is an assault.
			get { return IsFeatureUnlocked && (IsBrigandIslandOpen || AccessState == PVSEAccessState.Assault); }
		}

		public string ShireId
		{
			get
			{
				if (poi == null)
				{
					// Matches the first point of interest whose type, lowercased, equals "pvse";
					// once found it is cached in poi.
					poi = GameModel.Config.ConfigFile.poi.FirstOrDefault(p => p.type.ToLower().Equals("pvse"));
				}
				return poi.shire_id;
			}
		}
		
		/// <summary>
		/// Gets the Preview data.
		/// </summary>
		/// <value>The preview data.</value>
		public PVSEMetaData PreviewData
		{
			get
			{
				PVSEMetaData preview = null;
				// No transient state means no preview, so callers receive null.
				if (GameModel.User.ParsedUserSession.user.transientState != null)
				{
					preview = GameModel.User.ParsedUserSession.user.transientState.pvseMetaData;
				}
				return preview;
			}
		}		
		
		/// <summary>
		/// Gets the level IPresenter for the last unlocked level.
		/// 
		/// This level will be the one that will be shown when opening PvSE
		/// </summary>
		/// <returns>The last unlocked level.</returns>
		public IPVSELevelPresenter GetLastUnlockedLevel()
		{
			// Precondition: UpdateFromGameModel has succeeded, since config and cache are read
			// without null checks here.
			PVSELevelPresenter lastUnlockedSoFar = null;
			// Walks levels in config order and stops at the first locked one. For example, with A
			// unlocked, B unlocked, C locked and D unlocked, it returns B and never looks at D. It
			// returns null when the first level is locked.
			for (int i = 0; i < pvseBattleConfig.levels.Length; i++)
			{
				PVSELevelPresenter levelPresenter = null;
				if (cachedLevelPresenters.TryGetValue(pvseBattleConfig.levels[i].id, out levelPresenter))
				{
					if (!levelPresenter.IsLocked)
					{
						lastUnlockedSoFar = levelPresenter;
					}
					else
					{
						//this level has not been unlocked yet
						break;
					}
				}
			}
			return lastUnlockedSoFar;
		}
		
		/// <summary>
		/// Gets the level IPresenter for the provided level ID.
		/// </summary>
		/// <returns>The level.</returns>
		public IPVSELevelPresenter GetLevel(string levelId)
		{
			// Returns null both before the first update and for unknown ids.
			if (cachedLevelPresenters != null && cachedLevelPresenters.ContainsKey(levelId))
			{
				return cachedLevelPresenters[levelId];
			}
			return null;
		}
		
		/// <summary>
		/// Gets the level IPresenter for the provided level index.
		/// </summary>
		/// <returns>The level.</returns>
		public IPVSELevelPresenter GetLevel(int levelIndex)
		{
			// Index is a config position; out-of-range values or a missing config give null
			// instead of throwing.
			if (pvseBattleConfig != null && levelIndex >= 0 && levelIndex < pvseBattleConfig.levels.Length)
			{
				return GetLevel(pvseBattleConfig.levels[levelIndex].id);
			}
			return null;
		}
		
		/// <summary>
		/// Gets the access state.
		/// </summary>
		/// <value>The access state.</value>
		public PVSEAccessState AccessState
		{
			get
			{
				if (pvseBattleState != null)
				{
					// Maps the server strings exactly; any other value, like a null state, falls
					// through to Open.
					switch (pvseBattleState.accessState)
					{
					case "OPEN":
						return PVSEAccessState.Open;
					case "ASSAULT":
						return PVSEAccessState.Assault;
					case "CLOSED":
						return PVSEAccessState.Closed;
					}
				}
				return PVSEAccessState.Open;
			}
		}

		/// <summary>
		/// Gets the state change timestamp.
		/// </summary>
		/// <value>The state change timestamp.</value>
		public int StateChangeTimestamp
		{
			// Zero when there is no state, which makes IsBrigandIslandOpen true.
			get { return pvseBattleState == null ? 0 : pvseBattleState.stateChangeTimestamp; }	
		}

		/// <summary>
		/// Gets the state timer in seconds.
		/// </summary>
		/// <value>The state timer.</value>
		public int StateTimer
		{
			// Seconds remaining until the state change, negative once it has passed; for example,
			// timestamp 1000 and server time 940 give 60.
			get { return StateChangeTimestamp - GetServerTimeInSecond; }	
		}

		public bool IsBrigandIslandOpen
		{
			get
			{
				DebugLog.Info("Now is '{0}', timeStamp is '{1}'", GetServerTimeInSecond, StateChangeTimestamp);
				// Open once server time reaches the timestamp, so at exactly the timestamp it
				// already counts as open.
				return GetServerTimeInSecond >= StateChangeTimestamp;
			}
		}

		private int GetServerTimeInSecond
		{
			get { return HeroTime.UtcNowUnix; }
		}

		public string CurrentLevelId
		{
			get
			{
				if (pvseBattleState != null)
				{
					return pvseBattleState.currentLevelId;
				}
				return string.Empty;
			}	
		}

		public int NumLevels
		{
			get { return pvseBattleConfig == null ? 0 : pvseBattleConfig.levels.Length; }
		}

		public int WonBattles
		{
			get
			{
				var numWins = 0;
				if (pvseBattleState != null)
				{
					numWins = pvseBattleState.currentLevelBattleCount;
				}
				return numWins;
			}
		}
		
		/// <summary>
		/// Reads and writes the controller's delegate directly: assigning through this property
		/// replaces everything attached there, including the HandleStateChangeTimeout handler added
		/// in the constructor.
		/// </summary>
		public Action OnStateChangeTimeout
		{
			get { return controller.OnStateChangeTimeout; }
			set { controller.OnStateChangeTimeout = value; }
		}
		
		public void OnModelReloaded(IModel model)
		{
			UpdateFromGameModel();	
		}

		public void OnValueChanged(string keyPath, object Value)
		{
			// Changes at other key paths are ignored.
			if (keyPath.Equals(PVSEController.PVSE_STATE_KEYPATH))
			{
				UpdateFromGameModel();
			}
		}
		
		public void UpdateFromGameModel()
		{
			// Does nothing until the session, the user and the config are all initialized, so
			// earlier calls leave state, config and cache as they were.
			if (GameModel.IsSessionInitialized && GameModel.User.IsInitialized
				&& GameModel.Config != null && GameModel.Config.IsInitialized)
			{
				pvseBattleState = GameModel.User.ParsedUserSession.user.world.pvseBattleMode;
				pvseBattleConfig = GameModel.Config.ConfigFile.pvseBattleMode;
				if (cachedLevelPresenters == null)
				{
					cachedLevelPresenters = new Dictionary<string, PVSELevelPresenter>();
				}
				DebugLog.Info("Updating PVSEPresenter From Game Model: State={0}, Config={1}", pvseBattleState, pvseBattleConfig);
				// Tracks the previous level in config order so each level can be told whether the
				// one before it has a Medal of 0.
				PVSELevelPresenter lowerLevel = null;
				PVSEMetaData previewData = PreviewData;
				for (int i = 0; i < pvseBattleConfig.levels.Length; i++)
				{
					ParsedPVSELevelConfig levelConfig = pvseBattleConfig.levels[i];
					ParsedPVSELevel level = null;
					if (pvseBattleState != null && pvseBattleState.levels.ContainsKey(levelConfig.id))
					{
						level = pvseBattleState.levels[levelConfig.id];
					}

					// if we don't already have this level in our cache, add it.
					if (!cachedLevelPresenters.ContainsKey(levelConfig.id))
					{
						// Created only for ids not yet cached, so presenter references already
						// handed to the UI stay the same objects across updates.
						PVSELevelPresenter presenter = new PVSELevelPresenter();
						cachedLevelPresenters[levelConfig.id] = presenter;
					}
					
					PVSELevelPresenter levelPresenter = cachedLevelPresenters[levelConfig.id];
					
					PVSEMetaDataLevel levelMetaData = null;
					if (previewData != null && previewData.levels != null)
					{
						// Preview metadata is optional per level; a missing entry leaves
						// levelMetaData null.
						previewData.levels.TryGetValue(levelConfig.id, out levelMetaData);
					}
					// The fourth argument is false for the first level (no lower level) and
					// otherwise true only when the previous level's Medal is 0.
					levelPresenter.UpdateModel(levelConfig, level, i, lowerLevel != null && lowerLevel.Medal == 0, levelMetaData);
					lowerLevel = levelPresenter;
				}
			}
		}
	}
}
