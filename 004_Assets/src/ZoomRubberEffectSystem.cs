/*
 * Applies a rubber-band effect to zoom beyond the zoom bounds. While the pinch phase is not Ended,
 * it shrinks deltas that push further out of bounds. Once the phase is Ended, it replaces the
 * delta with a step back toward the bound and removes the pinch when that step is small.
 */
using Entitas;
using UnityEngine;

public class ZoomRubberEffectSystem : IReactiveSubEntitySystem
{
	private const float slowDownFactorZoomOut 		= 0.02f;
	private const float slowDownFactorZoomIn 		= 0.01f;
	private const float bounceBackSlowDownFactor 	= 0.8f;
	private const float bounceBackThreshold 		= 0.1f;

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
		bool isOutOfZoomBounds = CameraUtils.IsOutOfZoomBounce();
		bool isFingersReleased = pinchGesture.phase != ContinuousGesturePhase.Ended;
		bool shouldSlowDownVelocity =    isFingersReleased  && isOutOfZoomBounds;
		bool shouldBounceBack 		= ! isFingersReleased  && isOutOfZoomBounds;

		if( shouldSlowDownVelocity )
		{
			slowDownVelocity( pinchGesture );
		}

		if( shouldBounceBack )
		{
			bounceBack();
		}
	}
	
	void slowDownVelocity(PinchGestureComponent pinchGesture)
	{
		float zoomDelta 			= pinchGesture.delta;
		float zoomOutToZoomBound 	= CameraUtils.DeltaZoomToBound();
		float slowDownFactor		= 1f;

		// A delta whose sign is opposite to the distance to the bound, or a case where either
		// value is zero, is scaled to 1% when the delta is positive and to 2% otherwise; e.g. 0.5
		// becomes 0.005.
		if(! sameDirection( zoomDelta, zoomOutToZoomBound ))
		{
			bool zoomingIn = zoomDelta > 0f;
			slowDownFactor = zoomingIn ? slowDownFactorZoomIn : slowDownFactorZoomOut;
		}
		
		Repo.core.ReplacePinchDelta( zoomDelta * slowDownFactor );
	}
	
	void bounceBack()
	{
		float zoomDiffToBoundary = CameraUtils.DeltaZoomToBound();
		float zoomDelta = zoomDiffToBoundary * bounceBackSlowDownFactor;
		
		bool hasOvershotBound = false;
		// E.g. a remaining distance of 0.5 gives a step of 0.4, but 0.1 gives 0.08, which is below
		// the threshold, so the full 0.1 is used and the pinch is removed.
		if( Mathf.Abs(zoomDelta) < bounceBackThreshold )
		{
			zoomDelta = zoomDiffToBoundary;
			hasOvershotBound = true;
		}
		
		Repo.core.ReplacePinchDelta( zoomDelta );
		
		if( hasOvershotBound )
		{
			Repo.core.RemovePinchGesture();
		}
	}
	
	bool sameDirection(float f1, float f2)
	{
		return f1 * f2 > 0f;
	}
}
