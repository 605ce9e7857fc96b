/*
 * Shows one step of a multi-mission progress strip, switching which indicator and label objects
 * are active for the given state and writing the same text into both labels.
 */
using UnityEngine;

namespace HeroUI.Widgets
{
	public class MultipleBattlesProgressWidget : HeroUIWidget
	{

		public enum State
		{
			Unfinished,
			Current,
			Finished
		};

		public UILabel NormalLabel;
		public UILabel CurrentLabel;

		public GameObject FinishedIndicator;
		public GameObject CurrentIndicator;


		public void SetState (State state)
		{
			State _state = state;
			switch (_state) {
			case State.Unfinished:
				FinishedIndicator.SetActive (false);
				NormalLabel.gameObject.SetActive (true);
				CurrentIndicator.SetActive (false);
				break;
					
			case State.Current:
				FinishedIndicator.SetActive (false);
				NormalLabel.gameObject.SetActive (false);
				CurrentIndicator.SetActive (true);
				break;

			// Finished does not touch NormalLabel, so it keeps the visibility set by an earlier
			// state.
			case State.Finished:
				FinishedIndicator.SetActive (true);
				CurrentIndicator.SetActive (false);
				break;
			}
		}

		public void SetText (string text)
		{
			NormalLabel.text = text;
			CurrentLabel.text = text;
		}

	}
}
