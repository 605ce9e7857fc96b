using System;
using System.Collections;
using System.Collections.Generic;

using Tutorial.Preconditions;
using Tutorial.Criterias;

namespace Tutorial.Steps {
	/// <summary>
	/// Base class for all tutorial steps.
	/// A tutorial step contains criterias and preconditions, is started, waits for its criterias to be fullfilled and changes the tutorial accordingly.
	/// </summary>
	/// <seealso cref="Tutorial.Steps.ITutorialStep" />
	public abstract class ATutorialStep : ITutorialStep {
		private bool _isSavePoint;
		private string _id = string.Empty;
		
		private Action _onFinish;
		private Action _onError;
		
		private List<IStepCompleteCriteria> _criterias;
		private List<ITutorialPrecondition> _preconditions;
		
		/// <summary>
		/// Creates a tutorial step with an id which is semantic only and a boolean value which indicates
		/// if the tutorial step acts as a savepoint. In the latter case the progress is send to the server after
		/// the tutorial step is finished. This also means that this step cannot be replayed.
		/// </summary>
		/// <param name="id">A semantic identifier of the tutorial step (used for debugging purposes only).</param>
		/// <param name="isSavePoint">Boolean which indicates if the tutorial step acts as a savepoint</param>
		public ATutorialStep(string id, bool isSavePoint) {
			_id = id;
			_isSavePoint = isSavePoint;
			_preconditions = new List<ITutorialPrecondition>();
			_criterias = new List<IStepCompleteCriteria>();
		}
		
		/// <summary>
		/// Gets the identifier of this tutorial step with an id which is semantic only (used for debugging purposes only).
		/// </summary>
		/// <value>The id.</value>
		public string _Id {
			get { return _id; }
		}
		
		/// <summary>
		/// Acting as a savepoint means that the tutorial step is send to the server after it was finished. This also means that this step cannot be replayed.
		/// </summary>
		/// <value><c>true</c> if this tutorial should act as a savepoint; otherwise, <c>false</c>.</value>
		public bool _IsSavePoint {
			get { return _isSavePoint; }
		}
		
		/// <summary>
		/// Gets or sets a callback called when the tutorial step is finished.
		/// </summary>
		/// <value>The callback called when this <c>ATutorialStep</c> is finished.</value>
		public Action _OnFinish {
			get { return _onFinish; }
			set { _onFinish = value; }
		}
		
		/// <summary>
		/// Gets or sets a callback called when the tutorial step failed.
		/// </summary>
		/// <value>The callback called when this <c>ATutorialStep</c> failed.</value>
		public Action _OnError {
			get { return _onError; }
			set { _onError = value; }
		}
		
		/// <summary>
		/// Call to clean up a started tutorial step.
		/// </summary>
		public virtual void Destroy() {
			// StopCriterias unsubscribes the step's handlers before stopping each criteria, so a
			// criteria firing later cannot reach Finish on a destroyed step. With the lists nulled
			// afterwards, Start fails and ExecuteGameAction does nothing.
			if (_criterias != null)
			{
	
				StopCriterias();
			}
			_criterias = null;
			if (_preconditions != null)
				_preconditions.Clear();
			_preconditions = null;
			
			_onFinish = null;
			_onError = null;
		}
		
		/// <summary>
		/// Call to start this instance.
		/// </summary>
		/// <returns>true if it could be started, false on failure.</returns>
		public virtual bool Start() {
			// The criteria list is only null after Destroy, so starting a destroyed step reports
			// an error and returns false.
			if (_criterias != null) { 
				// Preconditions run before any criteria starts, so the state they set up is in
				// place before any action is evaluated.
				bool preconditionsFulfilled = Preconditions();
				if (!preconditionsFulfilled) return false;
				
				bool startedCriterias = StartCriterias();
				if (!startedCriterias) return false;
			}
			else {
				DebugLog.Error("Tutorial Step - started step before success criteria is set. This step cannot be finished.");
				FinishWithError();
				return false;
			}
			return true;
		}
		
		/// <summary>
		/// Gets called when the tutorial step's criterias are fullfilled.
		/// </summary>
		public virtual void Finish() {
			// Preconditions are reverted before the finish callback runs. The callback is read
			// before Destroy clears it.
			Postconditions();
			if (_onFinish != null)
				_onFinish();
			Destroy();
		}
		
		/// <summary>
		/// Gets called when the tutorial step's failure criteria are fullfilled.
		/// </summary>
		public virtual void FinishWithError() {
			// Unlike Finish and Cancel, this path does not call Postconditions.
			if (_onError != null)
				_onError();
			Destroy();
		}
		
		/// <summary>
		/// Gets called when the tutorial step is canceled (manually by an outside script)
		/// </summary>
		public virtual void Cancel() {
			Postconditions();
			Destroy();
		}
		
		/// <summary>
		/// This method informs all registered criterias that a given action was executed. The action is defined as a tuple
		/// of <c>TutorialGameAction</c> and an id which can be used to send more information (e.g. the id of the regiment
		/// that was clicked).
		/// </summary>
		/// <param name="action">The type of action that was executed.</param>
		/// <param name="id">Additional id that can be used to send more information about the action.</param>
		public void ExecuteGameAction(TutorialGameAction action, string id) {
			if (_criterias != null)
				foreach(IStepCompleteCriteria criteria in _criterias)
				{
				criteria.EvaluateGameAction(action, id);
				}
		}
		
		/// <summary>
		/// Adds the criterias which must be fullfilled in order to finish the tutorial step.
		/// </summary>
		/// <param name="criterias">An enumerable of <c>IStepCompleteCriteria</c>.</param>
		public void AddCriterias(IEnumerable<IStepCompleteCriteria> criterias) {
			foreach(IStepCompleteCriteria criteria in criterias) {
				AddCriteria(criteria);
			}
		}
		
		/// <summary>
		/// Adds a single criteria which must be fullfilled in order to finish the tutorial step.
		/// </summary>
		/// <param name="criteria">The <c>IStepCompleteCriteria</c> to be added.</param>
		public void AddCriteria(IStepCompleteCriteria criteria) {
			// Fail-state criteria route their success event to the error path. StopCriterias picks
			// the handler the same way when unsubscribing, so _IsFailState has to stay the same
			// while the criteria is registered.
			if(criteria._IsFailState)
				criteria._OnSuccess += HandleOnFailure;
			else
				criteria._OnSuccess += HandleOnSuccess;
			
			_criterias.Add(criteria);
		}
		
		private bool Preconditions() {
			foreach(ITutorialPrecondition precondition in _preconditions)
			{
				// An exception from Apply is logged and treated like Failed() returning true, so
				// the start fails instead of the exception propagating.
				bool failedException = false;
				try {
					precondition.Apply();
				}
				catch(Exception ex) {
					Alsanor.Services.ErrorAnalytics.Log.Error(ex, "Failed to apply precondition");
					failedException = true;
				}
				
				if(precondition.Failed() || failedException)
				{
					// All preconditions are reverted, including the failed one and any not yet
					// applied, so Revert must cope with being called without a successful Apply.
					Postconditions();
					DebugLog.Notice("precondition {0} failed", precondition);
					// This invokes _onError and destroys the step before Start returns false.
					HandleOnFailure();
					return false;
				}
			}
			
			return true;
		}
		
		private void Postconditions() {
			if (_preconditions != null)
				foreach(ITutorialPrecondition precondition in _preconditions)
				{
				precondition.Revert();
				}
		}
		
		private bool StartCriterias() {
			if (_criterias == null)
			{
				FinishWithError();
				return false;
			}
			
			foreach(IStepCompleteCriteria criteria in _criterias)
			{
				// Criterias start in list order. If one fails, the later ones never start, but
				// Destroy still calls Stop on every criteria in the list.
				criteria.Start();
				if(criteria.Failed())
				{
					FinishWithError();
					return false;
				}
			}
			
			return true;
		}
		
		private void StopCriterias() {
			foreach(IStepCompleteCriteria criteria in _criterias)
			{
				if(criteria._IsFailState)
					criteria._OnSuccess -= HandleOnFailure;
				else
					criteria._OnSuccess -= HandleOnSuccess;
				criteria.Stop();
			}
		}
		
		/// <summary>
		/// Adds the preconditions which must be fullfilled in order to start executing the tutorial step.
		/// </summary>
		/// <param name="preconditions">An enumerable of <c>ITutorialPrecondition</c>s.</param>
		public void AddPreconditions(IEnumerable preconditions) {
			// The enumerable is non-generic, so foreach casts each element; an element of another
			// type throws InvalidCastException here.
			foreach(ITutorialPrecondition precondition in preconditions) {
				AddPrecondition(precondition);
			}
		}
		
		/// <summary>
		/// Adds a single precondition which must be fullfilled in order to start executing the tutorial step.
		/// </summary>
		/// <param name="precondition">The <c>ITutorialPrecondition</c> to be added.</param>
		public void AddPrecondition(ITutorialPrecondition precondition) {
			_preconditions.Add(precondition);
		}
		
		private void HandleOnSuccess() {
			Finish();
		}
		
		private void HandleOnFailure() {
			FinishWithError();
		}
	}
}
