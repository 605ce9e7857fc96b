/*
 * Chooses, starts and tracks tutorial batches. Batch configs sit in a priority queue. Per-batch
 * progress (last step and finish time) sits in a dictionary keyed by batch id and is loaded from
 * user state. TryStartingTutorial records the entry point and starts the first batch that is
 * unfinished and whose triggers pass. At most one batch runs at a time. Step and batch completion
 * update the local progress first, then send requests to the server and apply the returned state
 * diff to the game model.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Hero.Datastructures;
using Hero.Models;
using Hero.Network;
using HeroUI.Presenter.Objects;
using BattleView.UIStateMachine;
using Tutorial.Configuration;

namespace Tutorial {
	public class TutorialController {

		/// <summary>
		/// Invoked with the batch id whenever a batch finishes locally, before the server request
		/// completes.
		/// </summary>
		public Action<string> OnBatchFinished;

		public TutorialController (GameModel model) {
			GameModel = model;
			Enabled = true;
		}

		/// <summary>
		/// Read by batch triggers through the controller. It is set by ShouldTutorialBeStarted and
		/// by TryStartingTutorial for every entry point except FinishedTutorial.
		/// </summary>
		public TutorialEntryPoint EntryPoint { get; private set; }
		public string EntryPointArg { get; private set; }

		public IStatsPresenter InspectedItemStats { get; set; }
		public string LastMissionId { get; set; }
		public string LastMissionResult { get; set; }
		public IEnumerable<Reward> Rewards { get; set; } 
		public IUnit SelectedUnit { get; set;}
	       
               public bool Enabled { get; set; }
               
		/// <summary>
		/// Nulls the collections, so the instance cannot be used afterwards. Cleanup, AddTutorials
		/// and the progress lookups would throw.
		/// </summary>
		public void Destroy() {
			Cleanup();
			_finishedTutorialSteps = null;
			_currentTutorial = null;
			_prioritizedTutorials = null;
		}

		public void Cleanup () {		
			_prioritizedTutorials.Clear ();
			_finishedTutorialSteps.Clear ();
		}
		
		/// <summary>
		/// Replaces all local progress with the given states. It must run after AddTutorials,
		/// because AddTutorials calls Cleanup, which also clears progress.
		/// </summary>
		public void LoadFromUserState (Dictionary<string, ParsedTutorialState> tutorialStates) {
			_finishedTutorialSteps.Clear ();

			foreach (string key in tutorialStates.Keys) {
				_finishedTutorialSteps.Add (key, new TutorialProgression (key, tutorialStates [key].lastStep, tutorialStates [key].finishedAt));
			}
		}

		public void AddTutorials(IEnumerable tutorialBatches)
		{
			Cleanup ();
            
			foreach (ATutorialBatchConfig batchConfig in tutorialBatches) {
				AddTutorial (batchConfig);  
			}
		}

		public void AddTutorial(ATutorialBatchConfig batchConfig)
		{
			_prioritizedTutorials.Enqueue(batchConfig.Priority, batchConfig);
		}

		public void CancelCurrentTutorial() {
			if (_currentTutorial != null) {
				_currentTutorial.Cancel();
			}
		}

		public bool IsRunningTutorial()
		{
			return _currentTutorial != null;
		}

		/// <summary>
		/// Resumes the built batch after its last finished step, or from the beginning when no step
		/// is recorded. OnUnblock is handed to the batch rather than called here.
		/// </summary>
		void StartTutorial (ATutorialBatchConfig tutorialConfig, Action<bool> OnUnblock = null) {
			_currentTutorial = tutorialConfig.Build();
			_currentTutorial._OnFinished = OnTutorialFinished;
			_currentTutorial._OnStepFinished = OnTutorialStepFinished;
                        _currentTutorial._OnCanceled = OnTutorialCanceled;
                        _currentTutorial._OnUnblock = OnUnblock;
			_currentTutorial.Start (GetLastFinishedStepInBatch (_currentTutorial._Id));
		}

        /// <summary>
        /// Wired as _OnCanceled, so CancelCurrentTutorial relies on this callback to clear the
        /// running batch.
        /// </summary>
        void OnTutorialCanceled()
        {
            if (_currentTutorial != null) {
                _currentTutorial = null;
            }
        }

        /// <summary>
        /// The order matters. FinishTutorialBatch still needs _currentTutorial. The id is captured
        /// before Destroy. _currentTutorial is cleared before TryStartingTutorial, which would
        /// otherwise refuse to start because a batch is running.
        /// </summary>
        private void OnTutorialFinished() {
			FinishTutorialBatch ();

			string userid = IdentityPreferences.GetIdentity ("userId", null);
			FinishTutorial finishTutorial = new FinishTutorial (userid, _currentTutorial._Id);
			double startTime = HeroTime.UtcNowUnixFractionalSeconds;
			GameFlowManager._NetworkPopupSender.Send (finishTutorial, (ParsedUserStateDiff diff) => {
				// Round-trip time from send to response, in fractional seconds. It is stored on
				// the user model.
				float pingTime = (float) (HeroTime.UtcNowUnixFractionalSeconds - startTime);
				diff.applyToUserState (GameModel.User.ParsedUserSession.user, GameModel);
				GameModel.User.LastNetworkPingRoundtrip = pingTime;
				DebugLog.Info("Tutorial batch finished successfully on server");
			}, new BadConnectionInfo().SetTimeout(6000));

			string currentTutorialId = _currentTutorial._Id;
			DebugLog.Info("Current Tutotrial finished: {0}", _currentTutorial._Id);
			_currentTutorial.Destroy ();
			_currentTutorial = null;
			// Chains to the next eligible batch. With FinishedTutorial, the entry point and its
			// argument stay as last set, so triggers see the previous external entry point.
			TryStartingTutorial (TutorialEntryPoint.FinishedTutorial, currentTutorialId);
		}

		void OnTutorialStepFinished(string stepId) {
			string userid = IdentityPreferences.GetIdentity ("userId", null);

			if (_currentTutorial != null) {
				string batchId = _currentTutorial._Id;
				// Records the step with a finish time of 0, which keeps the batch unfinished while
				// remembering where to resume.
				_finishedTutorialSteps [batchId] = new TutorialProgression (batchId, stepId, 0);
			}

			FinishTutorialStep finishTutorialStep = new FinishTutorialStep (userid, _currentTutorial._Id, stepId);
			GameFlowManager._NetworkPopupSender.Send (finishTutorialStep, (ParsedUserStateDiff diff) => {
				diff.applyToUserState (GameModel.User.ParsedUserSession.user, GameModel);
				DebugLog.Info("Tutorial step finished successfully on server");
			}, new BadConnectionInfo().SetTimeout(6000));
		}

		/// <summary>
		/// Returns a freshly built batch for the first config with a matching id, or null.
		/// </summary>
		TutorialBatch GetTutorial(string tutorialId) {
			foreach (var kv in _prioritizedTutorials) {
				if (kv.Value._batchId == tutorialId) {
					return kv.Value.Build();
				}
			}
			return null;
		}

		/// <summary>
		/// Only reports whether a batch would start, but it overwrites EntryPoint and EntryPointArg
		/// as a side effect, even for FinishedTutorial.
		/// </summary>
		public bool ShouldTutorialBeStarted(TutorialEntryPoint entryPoint, string entryPointArg) {
			EntryPoint = entryPoint;
			EntryPointArg = entryPointArg;
			var tutorialConfig = GetTutorialToBeStarted();
			return tutorialConfig != null;
		}

		public void TryStartingTutorial(TutorialEntryPoint entryPoint, string entryPointArg = null, Action<bool> OnUnblock = null) {
			if (entryPoint != TutorialEntryPoint.FinishedTutorial) {
				EntryPoint = entryPoint;
				EntryPointArg = entryPointArg;
			}
            // Each early exit calls OnUnblock(false), so callers are always released when no batch
            // starts.
            if(!Enabled)
                {
                    if(OnUnblock != null)
                        OnUnblock(false);
				return;
                }

			if (_currentTutorial != null) {
                if(OnUnblock != null)
                    OnUnblock(false);
                return;
            }

			var tutorialConfig = GetTutorialToBeStarted();
			if(tutorialConfig != null)
				StartTutorial(tutorialConfig, OnUnblock);
			else if(OnUnblock != null)
				OnUnblock(false);
		}

		/// <summary>
		/// Sets the finish time to the current Unix timestamp, creating a progress entry with an
		/// empty last step when none exists. A nonzero time is what makes _Finished true.
		/// </summary>
		void FinishTutorialBatch() {
			string batchId = _currentTutorial._Id;
			int timestamp = TimerController.ConvertToUnixTimestamp (HeroTime.UtcNow);
			if (_finishedTutorialSteps.ContainsKey (batchId)) {
				_finishedTutorialSteps [batchId]._FinishedAt = timestamp;
			} else {
				TutorialProgression tutorialProgression = new TutorialProgression (batchId, string.Empty, timestamp);
				_finishedTutorialSteps.Add (batchId, tutorialProgression);
			}

            if(OnBatchFinished != null)
                OnBatchFinished(batchId);
		}

		public void HandleTutorialGameAction(TutorialGameAction action, string id) {
			if (_currentTutorial != null) {
				_currentTutorial.ExecuteGameAction(action, id);
			}
		}

		/// <summary>
		/// Walks the queue in its enumeration order and returns the first batch that is not
		/// finished and whose triggers pass, or null.
		/// </summary>
		ATutorialBatchConfig GetTutorialToBeStarted () {
			foreach (var kv in _prioritizedTutorials) {
				if (!DidAlreadyFinishTutorialBatch(kv.Value._batchId) && CheckTriggersOfBatch(kv.Value)) {
	                DebugLog.Info("Tutorial starting: {0}", kv.Value._batchId);
		            return kv.Value;
				}
			}
		    return null;
		}

		bool DidAlreadyFinishTutorialBatch(string id) {
			if (_finishedTutorialSteps.ContainsKey (id)) {
				return _finishedTutorialSteps [id]._Finished;
			}
			return false;
		}

		bool CheckTriggersOfBatch(ATutorialBatchConfig batch) {
			return batch.CheckTriggers();
		}

		string GetLastFinishedStepInBatch(string id) {
			if (_finishedTutorialSteps.ContainsKey (id)) {
				return _finishedTutorialSteps [id]._LastStep;
			}
			return string.Empty;
		}

		public TutorialProgression GetProgressForBatch(string batchId) {
			if (_finishedTutorialSteps.ContainsKey (batchId)) {
				return _finishedTutorialSteps[batchId];
			}
			return null;
		}


		/// <summary>
		/// Built with a reversed integer comparer, so priorities are ordered opposite to the
		/// queue's default int ordering.
		/// </summary>
		private Hero.Datastructures.PriorityQueue<int, ATutorialBatchConfig> _prioritizedTutorials = new Hero.Datastructures.PriorityQueue<int, ATutorialBatchConfig>(new ReverseComparer<int> (Comparer<int>.Default));
		private Dictionary<string, TutorialProgression> _finishedTutorialSteps = new Dictionary<string, TutorialProgression> ();

		private TutorialBatch _currentTutorial;
		private GameModel GameModel;
	}
}
