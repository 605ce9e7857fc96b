using System;
using System.Collections.Generic;
using Tutorial.Criterias;
using Tutorial.Steps;

namespace Tutorial
{
	/// <summary>
	/// A batch of tutorial steps, run one after the other. A finished save point is reported through
	/// <c>_OnStepFinished</c>, the end of the last step through <c>_OnFinished</c>. A fulfilled cancel criteria or a
	/// failing step cancels the batch; a batch that is not retryable then counts as finished.
	/// </summary>
	public class TutorialBatch
	{
		private readonly string _id;
		private readonly List<ITutorialStep> _steps = new List<ITutorialStep>();
		private readonly List<IStepCompleteCriteria> _cancelCriterias = new List<IStepCompleteCriteria>();
		private int _currentStepIndex = -1;
		private bool _running;

		public TutorialBatch(string id)
		{
			_id = id;
			_Retryable = true;
		}

		public string _Id
		{
			get { return _id; }
		}

		/// True if whoever started the batch waits (<c>_OnUnblock</c>) until it ends, otherwise it is let go at the start.
		public bool _IsBlocking { get; set; }

		/// False if a canceled batch is not to be played again (it then counts as finished).
		public bool _Retryable { get; set; }

		public Action _OnFinished { get; set; }
		public Action<string> _OnStepFinished { get; set; }
		public Action _OnCanceled { get; set; }
		public Action<bool> _OnUnblock { get; set; }

		public ITutorialStep Add(ITutorialStep step)
		{
			_steps.Add(step);
			return step;
		}

		public void AddCancelCriteria(IStepCompleteCriteria criteria)
		{
			_cancelCriterias.Add(criteria);
		}

		/// Starts with the step after <paramref name="lastFinishedStep"/> (the last save point reached before), or with the first.
		public void Start(string lastFinishedStep)
		{
			_running = true;
			if (!_IsBlocking)
				Unblock(true);

			foreach (IStepCompleteCriteria criteria in _cancelCriterias) {
				criteria._OnSuccess += Cancel;
				criteria.Start();
			}

			_currentStepIndex = -1;
			if (!string.IsNullOrEmpty(lastFinishedStep))
				_currentStepIndex = _steps.FindIndex(step => step._Id == lastFinishedStep);
			StartNextStep();
		}

		public void ExecuteGameAction(TutorialGameAction action, string id)
		{
			if (CurrentStep != null)
				CurrentStep.ExecuteGameAction(action, id);
			if (_running)
				foreach (IStepCompleteCriteria criteria in _cancelCriterias.ToArray())
					criteria.EvaluateGameAction(action, id);
		}

		public void Cancel()
		{
			if (!_running)
				return;
			ITutorialStep step = CurrentStep;
			StopRunning();
			if (step != null)
				step.Cancel();

			if (!_Retryable) {
				Unblock(false);
				if (_OnFinished != null)
					_OnFinished();
				return;
			}
			Unblock(false);
			if (_OnCanceled != null)
				_OnCanceled();
		}

		public void Destroy()
		{
			StopRunning();
			_steps.Clear();
			_cancelCriterias.Clear();
			_OnFinished = null;
			_OnStepFinished = null;
			_OnCanceled = null;
			_OnUnblock = null;
		}

		private ITutorialStep CurrentStep
		{
			get { return _running && _currentStepIndex >= 0 && _currentStepIndex < _steps.Count ? _steps[_currentStepIndex] : null; }
		}

		private void StartNextStep()
		{
			_currentStepIndex++;
			if (_currentStepIndex >= _steps.Count) {
				StopRunning();
				Unblock(true);
				if (_OnFinished != null)
					_OnFinished();
				return;
			}

			ITutorialStep step = _steps[_currentStepIndex];
			step._OnFinish = OnStepFinished;
			step._OnError = Cancel;
			step.Start();
		}

		private void OnStepFinished()
		{
			if (!_running)
				return;
			ITutorialStep step = CurrentStep;
			if (step._IsSavePoint && _OnStepFinished != null)
				_OnStepFinished(step._Id);
			StartNextStep();
		}

		private void StopRunning()
		{
			if (!_running)
				return;
			_running = false;
			foreach (IStepCompleteCriteria criteria in _cancelCriterias) {
				criteria._OnSuccess -= Cancel;
				criteria.Stop();
			}
		}

		private void Unblock(bool success)
		{
			Action<bool> onUnblock = _OnUnblock;
			_OnUnblock = null;
			if (onUnblock != null)
				onUnblock(success);
		}
	}
}
