using System.Collections.Generic;
using HeroUI;
using Tutorial.Criterias;
using Tutorial.Steps;
using Tutorial.Triggers;

namespace Tutorial.Configuration
{
	/// <summary>
	/// The configuration of a tutorial batch: its id, the triggers that must all fire for it to start, and the steps
	/// and cancel criterias of the <c>TutorialBatch</c> that <c>Build</c> makes from it. Higher priorities are tried first.
	/// </summary>
	public abstract class ATutorialBatchConfig
	{
		public string _batchId;
		protected TutorialBatch _batch;
		private readonly List<ITutorialTrigger> _triggers = new List<ITutorialTrigger>();

		protected ATutorialBatchConfig(int prio)
		{
			Priority = prio;
			SetId();
			SetTriggers();
		}

		public int Priority { get; private set; }

		protected abstract void SetId();
		protected abstract void SetTriggers();
		protected abstract void SetPreAndPostConditions();
		protected abstract void SetSteps();

		protected virtual void SetCancelCriterias()
		{
		}

		public TutorialBatch Build()
		{
			_batch = new TutorialBatch(_batchId);
			SetPreAndPostConditions();
			SetSteps();
			SetCancelCriterias();
			return _batch;
		}

		public bool CheckTriggers()
		{
			foreach (ITutorialTrigger trigger in _triggers) {
				if (!trigger.ShouldFireTrigger())
					return false;
			}
			return true;
		}

		protected void AddTrigger(ITutorialTrigger trigger)
		{
			_triggers.Add(trigger);
		}

		/// Cancels the batch when the UI leaves the state (or, with <paramref name="includeSubstates"/>, the state and its substates).
		protected void SetCancelOnExitFromState(State state, bool includeSubstates)
		{
			var criteria = new UIStateCriteria(false);
			criteria.Init(state, includeSubstates, true);
			_batch.AddCancelCriteria(criteria);
		}

		protected TutorialStepCharacter CreateTutorialStepCharacter(string id, bool isSavePoint, Queue<TutorialCharacter> characters)
		{
			var step = new TutorialStepCharacter(id, isSavePoint);
			step.Init(characters);
			return step;
		}

		protected TutorialStepCinematic CreateTutorialStepCinematic(string id, bool isSavePoint, string cinematicId, string regimentId = null)
		{
			return new TutorialStepCinematic(id, isSavePoint, cinematicId, regimentId);
		}

		protected TutorialStepWait CreateTutorialStepWaitForTime(string id, float seconds)
		{
			var step = new TutorialStepWait(id, false);
			step.AddCriteria(new TimeCriteria(seconds));
			return step;
		}

		protected TutorialStepWait CreateTutorialStepWaitForGameAction(string id, bool isSavePoint, TutorialGameAction action, string actionId)
		{
			var step = new TutorialStepWait(id, isSavePoint);
			step.AddCriteria(CreateGameActionCriteria(action, actionId));
			return step;
		}

		public static IStepCompleteCriteria CreateGameActionCriteria(TutorialGameAction action, string actionId, bool isFailState = false)
		{
			var criteria = new GameActionCriteria(isFailState);
			criteria.Init(action, actionId, false);
			return criteria;
		}

		public static IStepCompleteCriteria CreateUIButtonClickedCriteria(string buttonName, bool isFailState)
		{
			return new UIButtonClickedCriteria(buttonName, isFailState);
		}

		/// The name of the world map's battle indicator of the reachable mission with the id (null if there is none).
		protected string GetReachableMissionElement(string missionId)
		{
			APlayableMission mission = GetReachableMission(missionId);
			return mission != null ? GameFlowManager._ViewPresenter.GetMission(mission._ShireId).Id : null;
		}

		/// The id that tapping the reachable mission with the id reports (null if there is none).
		protected string GetReachableMissionId(string missionId)
		{
			APlayableMission mission = GetReachableMission(missionId);
			return mission != null ? mission._MissionId : null;
		}

		private static APlayableMission GetReachableMission(string missionId)
		{
			foreach (APlayableMission mission in GameFlowManager._WorldMapController._PlayableMissions.Values) {
				if (mission._Shire._Reachable && mission._MissionId == missionId)
					return mission;
			}
			return null;
		}

		/// The name of the battle tile's object at (x, y), which tutorial arrows attach to.
		public static string TileAt(int x, int y)
		{
			return string.Format("Tile_{0}_{1}", x, y);
		}
	}
}
