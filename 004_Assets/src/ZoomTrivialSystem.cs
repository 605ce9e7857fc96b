/*
 * Applies pinch zoom directly, scaled by ZoomPinchFactor, and zeroes the delta after each update
 * so each delta is applied only once. A pinch that has ended with a delta of 0.00001 or less is
 * removed.
 */
using Entitas;
using UnityEngine;

public class ZoomTrivialSystem : IReactiveSubEntitySystem
{
	Vector3 oldCameraPosition;

	public float ZoomPinchFactor = 0.12f;

	public IEntityMatcher GetTriggeringMatcher()
	{
		return Matcher.PinchGesture;
	}

	public EntityCollectionEventType GetEventType()
	{
		return EntityCollectionEventType.OnEntityAdded;
	}

	public void Execute(Entity[] entities)
	{
		if( !Repo.core.hasPinchGesture )
			return;

		PinchGestureComponent pinchGesture = Repo.core.pinchGesture;

		bool isPinchEnded = pinchGesture.phase == ContinuousGesturePhase.Ended;
		bool isDeltaMeaningless = Mathf.Abs(pinchGesture.delta) <= 0.00001f && isPinchEnded;

		if( isDeltaMeaningless )
		{
			Repo.core.RemovePinchGesture();
		}
		else if( isPinchEnded || CameraUtils.IsOutOfZoomBounce() )
		{
			// E.g. an ended delta of 2 is clamped to 1 and zooms by 0.12.
			float y = Mathf.Clamp(pinchGesture.delta, -1, 1);
			CameraUtils.ZoomCamera( y * ZoomPinchFactor );
			Repo.core.ReplacePinchDelta( 0 );
		}
		else
		{
			if( !CameraUtils.IsOutOfZoomBounce() )
			{
				float zoomDelta = pinchGesture.delta;
				CameraUtils.ZoomCamera( zoomDelta * ZoomPinchFactor );
			}
			Repo.core.ReplacePinchDelta( 0 );
		}
	}
}
