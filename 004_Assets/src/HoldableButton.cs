/*
 * Repeats a click action while the button is held, speeding up and scaling the reported step over
 * time.
 */
using UnityEngine;

public class HoldableButton : MonoBehaviour 
{
	private bool _isPressed;
	private float _pressedTime;
	private float _multipliedTime;
	private float _speed;
	private int _increments;

	public float MinSpeed = 2f;
	public float MaxSpeed = 10f;
	public float Acceleration = 10f;

	public float MultiplySpeed = 1f;

	public System.Action<int> ClickAction { get; set; }

	protected virtual void OnPress(bool isPressed)
	{
		_isPressed = isPressed;

		if(isPressed)
		{
			// A press fires the action once with a step of 1 and resets the repeat timers and
			// speed.
			_increments = 1;
			_pressedTime = Time.time;
			_multipliedTime = _pressedTime;
			_speed = MinSpeed;
			if(ClickAction != null) ClickAction(_increments);
		}
	}

	protected void Update()
	{
		if(_isPressed)
		{
            // Every 1/MultiplySpeed seconds the step grows tenfold, e.g. 1, 10, 100 at the default
            // of one second.
            float multiplyTime = Time.time - _multipliedTime;
            float requiredMultiplyTime = 1f / MultiplySpeed;
            if(multiplyTime > requiredMultiplyTime)
            {
                _increments*=10;
                _multipliedTime = Time.time;
            }

			float time = Time.time - _pressedTime;
			float requiredTime = 1f / _speed;
			if(time > requiredTime)
			{
				if(ClickAction != null) ClickAction(_increments);
				_pressedTime = Time.time;
			}

			// The repeat rate ramps from MinSpeed by Acceleration per second up to MaxSpeed; with
			// the defaults the interval falls from 0.5 s to 0.1 s within 0.8 s.
			_speed = Mathf.Clamp(_speed + Time.deltaTime*Acceleration, MinSpeed, MaxSpeed);
		}
	}
}
