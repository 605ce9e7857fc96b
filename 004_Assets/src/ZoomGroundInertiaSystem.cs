/*
 * After a pinch has ended, shrinks its delta by 25% on each reaction and sets it to zero once it
 * falls to 0.001 or below.
 */
using Entitas;
using UnityEngine;

public class ZoomGroundInertiaSystem : IReactiveSubEntitySystem
{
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

		if (Mathf.Abs(pinchGesture.delta) >= 0 && pinchGesture.phase == ContinuousGesturePhase.Ended)
		{
			float friction = 0.25f;
			float nextZoomVelocity = pinchGesture.delta * (1f - friction);

			// E.g. 0.004 gives 0.003, 0.00225, 0.0016875 and 0.00127; the next value, 0.00095, is
			// replaced by 0.
			if (Mathf.Abs(nextZoomVelocity) > 0.001f)
			{
				Repo.core.ReplacePinchDelta( nextZoomVelocity );
			}
			else
			{
				Repo.core.ReplacePinchDelta( 0 );
			}
		}
	}
}
