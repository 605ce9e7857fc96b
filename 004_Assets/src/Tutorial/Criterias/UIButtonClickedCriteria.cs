/*
 * Looks up the button by name only at Start and adds a click handler to its NGUI onClick list;
 * Stop removes that handler again and drops the button.
 */
using System;
using UnityEngine;

namespace Tutorial.Criterias
{
	/// <summary>
	/// Fulfilled when the button on the object of the given name is clicked. Fails if there is no such button.
	/// </summary>
	public class UIButtonClickedCriteria : IStepCompleteCriteria
	{
		private readonly bool _isFailState;
		private readonly string _buttonName;
		private UIButton _button;
		private EventDelegate _onClick;

		public UIButtonClickedCriteria(string buttonName, bool isFailState)
		{
			_buttonName = buttonName;
			_isFailState = isFailState;
		}

		public Action _OnSuccess { get; set; }

		public bool _IsFailState
		{
			get { return _isFailState; }
		}

		public void Start()
		{
			// GameObject.Find sees only active objects, so a button that is hidden at Start is not
			// found.
			GameObject go = GameObject.Find(_buttonName);
			_button = go != null ? go.GetComponent<UIButton>() : null;
			if (_button != null)
				_onClick = EventDelegate.Add(_button.onClick, HandleClick);
		}

		public void Stop()
		{
			if (_button != null)
				_button.onClick.Remove(_onClick);
			_button = null;
			_onClick = null;
		}

		public bool Failed()
		{
			// Returns true whenever no button is held: when none was found at Start, and also
			// before Start and after Stop.
			return _button == null;
		}

		public void EvaluateGameAction(TutorialGameAction action, string id)
		{
		}

		private void HandleClick()
		{
			if (_OnSuccess != null)
				_OnSuccess();
		}
	}
}
