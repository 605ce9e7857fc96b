/*
 * Turns each pinch update into the core pinch component, which holds the delta scaled down by ten,
 * the phase, the world point under the previous finger midpoint, and the current and previous
 * finger positions. When a component already exists, its FingersData objects are reused and their
 * fields are overwritten in place before ReplacePinchGesture runs, so the old component sees the
 * new positions too. The code reads fingers 0 and 1, so the gesture needs at least two fingers.
 */
using UnityEngine;

public class PinchBehaviour : MonoBehaviour
{
	void OnPinch(PinchGesture gesture)
	{
		if(Camera.main == null)
			return;
			
		FingersData previousFingers = getPreviousFingersSetup(gesture);
		FingersData currentFingers = getCurrentFingersSetup(gesture);
		
		Vector3 previousPinchMidPointInWorldSpace = GridUtils.ScreenToWorldPosition(getPreviousMidPoint(gesture));

		// E.g. a raw pinch delta of 5 is stored as 0.5.
		Repo.core.ReplacePinchGesture(gesture.Delta / 10f, gesture.Phase,
										   previousPinchMidPointInWorldSpace,
										   currentFingers,
										   previousFingers);
	}

	FingersData getPreviousFingersSetup(PinchGesture gesture)
	{
		FingersData fingers = getPreviousFingers();
		
		setupPreviousFingers(fingers, gesture);
		
		return fingers;
	}
	
	FingersData getCurrentFingersSetup(PinchGesture gesture)
	{
		FingersData fingers = getCurrentFingers();
		
		setupCurrentFingers(fingers, gesture);
		
		return fingers;
	}
	
	void setupPreviousFingers(FingersData previousFingers, PinchGesture gesture)
	{
		previousFingers.finger1 = gesture.Fingers[0].PreviousPosition;
		previousFingers.finger2 = gesture.Fingers[1].PreviousPosition;
	}

	void setupCurrentFingers(FingersData currentFingers, PinchGesture gesture)
	{
		currentFingers.finger1 = gesture.Fingers[0].Position;
		currentFingers.finger2 = gesture.Fingers[1].Position;
	}
	
	FingersData getCurrentFingers()
	{
		if( Repo.core.hasPinchGesture )
			return Repo.core.pinchGesture.currentFingers;
		else
			return new FingersData();
	}
	
	FingersData getPreviousFingers()
	{
		if( Repo.core.hasPinchGesture )
			return Repo.core.pinchGesture.previousFingers;
		else
			return new FingersData();
	}
	
	/// <summary>
	/// Uses the previous positions, so the world point is the ground under the fingers before this
	/// update; ZoomGroundPositionCorrectionSystem pairs it with the current screen midpoint.
	/// </summary>
	Vector2 getPreviousMidPoint(PinchGesture gesture)
	{
		Vector2 previousFinger1 = gesture.Fingers[0].PreviousPosition;
		Vector2 previousFinger2 = gesture.Fingers[1].PreviousPosition;
		
		return VectorUtils.GetMidPoint(previousFinger1, previousFinger2);
	}
}
