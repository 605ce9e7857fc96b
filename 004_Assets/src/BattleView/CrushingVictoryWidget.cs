/*
 * Tracks whether the player can still earn a crushing victory on the current mission, and shows
 * either the allowance that remains or a failure message. SetInitialConditionsFromMission has to
 * be called first: it reads the mission's turn and loss limits, where -1 means no limit, seeds the
 * counters, and shows or hides the widget. UpdateTurnsPlayed and UnitKilled then count down for
 * player index 0 and rewrite the title. OnEnable calls ShowIfFulfilled, which shows the widget
 * only if the condition still held when it was last enabled.
 */
using System;
namespace BattleView
{
	public class CrushingVictoryWidget : UnityEngine.MonoBehaviour {

		public UILabel TurnLabel;
		public UILabel Title;
		public UnityEngine.GameObject StateFailed;

		int _turnsLeft;
		int _lossesLeft;
		bool _hasCrushingVictory;
		APlayableMission _currentMission;
		/// <summary>
		/// This starts true so the first enable shows the widget; after that, ShowIfFulfilled
		/// stores the current state for the next enable.
		/// </summary>
		bool _wasfulfilled = true;

		bool _missionHasTurnLimit
		{
			get {
				return _currentMission != null && (_currentMission._Shire._Turns > -1);
			}
		}

		bool _missionHasLossLimit
		{
			get {
				return _currentMission != null && (_currentMission._Shire._LossLimit > -1);
			}
		}

		bool _isFulfilled
		{
			get {
				if(!_hasCrushingVictory)
					return false;

				// A limit is broken only once its counter drops below zero, so zero remaining
				// still counts as fulfilled. Example: with a loss limit of 2, the third own unit
				// killed brings the counter to -1 and the condition fails.
				return (!_missionHasLossLimit || _lossesLeft >= 0) && (!_missionHasTurnLimit || _turnsLeft >= 0);
			}
		}

		public void Awake()
		{
			StateFailed.SetActive(false);
		}

		public void OnEnable()
		{
			ShowIfFulfilled();
		}

		public void SetInitialConditionsFromMission(APlayableMission currentMission)
		{
			_currentMission = currentMission;
			_hasCrushingVictory = currentMission._Shire.HasCrushingVictory();
			if(_hasCrushingVictory){
				// Only half the mission's turns are allowed, using integer division: 11 turns
				// gives 5.
				_turnsLeft = currentMission._Shire._Turns/2;
				_lossesLeft = currentMission._Shire._LossLimit;

				RefreshBasedOnConditions();
				Show();
			}
			else {
				Hide();
			}
		}

		public void UpdateTurnsPlayed(int playerIndex, int turnsPlayed)
		{
			if(!_hasCrushingVictory)
				return;

			if(playerIndex != 0)
				return;

			// The counter stops once it is negative, so it never goes below -1.
			if(_turnsLeft < 0)
				return;

			_turnsLeft--;
			RefreshBasedOnConditions();
		}

		public void UnitKilled(int playerIndex)
		{
			// Losses are counted even when the mission has no loss limit; in that case
			// _isFulfilled ignores them.
			if(playerIndex == 0){
				_lossesLeft--;
				RefreshBasedOnConditions();
			}
		}

		void RefreshBasedOnConditions()
		{
			if(!_hasCrushingVictory)
				return;

			string description = String.Empty;
			if(_isFulfilled)
			{
					
				// The loss limit takes priority: when both limits are set, only the remaining
				// losses are shown.
				if(_missionHasLossLimit)
				{
					if(_lossesLeft != 1)
					{
						description = LocalizationManager.GetLocalizedStringWithFormat("Crushing_Victory_Remaining_Losses_plural", _lossesLeft);
					}
					else{
						description = LocalizationManager.GetLocalizedStringWithFormat("Crushing_Victory_Remaining_Losses_singular", _lossesLeft);
					}
				}
				else if(_missionHasTurnLimit)
				{
					// The number shown is one more than the counter. On the last turn the counter
					// is 0, so the text shows 1 and uses the singular string.
					if(_turnsLeft > 0){
						description = LocalizationManager.GetLocalizedStringWithFormat("Crushing_Victory_Remaining_Turns_plural", _turnsLeft + 1);					
					}
					else{
						description = LocalizationManager.GetLocalizedStringWithFormat("Crushing_Victory_Remaining_Turns_singular", _turnsLeft + 1);
					}
				}
			}
			else{
				if(_missionHasLossLimit && _lossesLeft < 0)
				{
					description = LocalizationManager.GetLocalizedString("Crushing_Victory_Failed_Losses");
				}
				else if(_missionHasTurnLimit)
				{
					description = LocalizationManager.GetLocalizedString("Crushing_Victory_Failed_Turns");
				}
				// Once failed, StateFailed stays active, because only Awake switches it off.
				StateFailed.SetActive(true);
			}

			Title.text = description;
		}

		void Hide()
		{
			// Hide and Show move TurnLabel between two local heights: 7 while hidden and 20 while
			// shown.
			TurnLabel.transform.localPosition = new UnityEngine.Vector3(0f, 7f, 0f);
			Title.text = String.Empty;
			this.gameObject.SetActive(false);
		}

		void Show()
		{
			TurnLabel.transform.localPosition = new UnityEngine.Vector3(0f, 20f, 0f);
			if(_hasCrushingVictory)
			{
				this.gameObject.SetActive(true);
				RefreshBasedOnConditions();
			}
		}

		public void ShowIfFulfilled()
		{
			if(_wasfulfilled && _hasCrushingVictory){
				Show();
			}
			else{
				Hide();
			}
			_wasfulfilled = _isFulfilled;
		}
	}
}
