/*
 * Zooms the camera from pinch input. While the pinch is live and inside the zoom bounds, it
 * binary-searches for a zoom amount that makes the ground distance between the current fingers
 * equal the ground distance between the previous fingers. After release, or when out of bounds, it
 * applies the clamped delta directly and zeroes it. oldCameraPosition and zoomRange are scratch
 * state that is reset at the start of each search.
 */
using Entitas;
using UnityEngine;

public class ZoomGroundSystem : IReactiveSubEntitySystem
{
	const int ZOOM_REFINE_STEPS = 10;
	Vector3 oldCameraPosition;
	ZoomRange zoomRange = new ZoomRange();
	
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
		if( Repo.core.hasPinchGesture )
		{
			PinchGestureComponent pinchGesture = Repo.core.pinchGesture;
			bool isPinchEnded = pinchGesture.phase == ContinuousGesturePhase.Ended;
			bool isDeltaMeaningless = Mathf.Abs(pinchGesture.delta) <= 0.00001f && isPinchEnded;
			if( isDeltaMeaningless )
			{
				Repo.core.RemovePinchGesture();
			}
			else if( isPinchEnded || CameraUtils.IsOutOfZoomBounce() )
			{
				// Clamping to [-1, 1] caps a single direct zoom step; e.g. an ended delta of 3
				// zooms by 1.
				float y = Mathf.Clamp(pinchGesture.delta, -1, 1);
				CameraUtils.ZoomCamera( y );
				Repo.core.ReplacePinchDelta( 0 );
			}
			else
			{
				searchForPerfectZoom( pinchGesture );

				if(CameraUtils.IsOutOfZoomBounce())
				{
					Repo.core.ReplacePinchDelta( 0 );
				}
			}
		}
	}
	
	void searchForPerfectZoom(PinchGestureComponent pinchGesture)
	{
		if(Camera.main == null || !Camera.main.gameObject.activeSelf)
		   return;
		
		float gapPrevWorld 	= pinchGesture.previousFingers.gapWorld;
		oldCameraPosition 	= Camera.main.transform.localPosition;
		// The first trial zooms by the range midpoint, 0.505 of delta.
		zoomRange.set( .01f, 1f ); // NOTE: default zoom range
		CameraUtils.ZoomCamera( pinchGesture.delta * zoomRange.mid );
		refineZoom( pinchGesture, gapPrevWorld );
	}
	
	void refineZoom(PinchGestureComponent pinchGesture, float gapPrevWorld)
	{
		for(int step = 0; step < ZOOM_REFINE_STEPS; step++)
		{
			// gapWorld is a computed property, so each call re-projects the current fingers
			// through the camera as the last trial zoom left it.
			bool zoomingEnded = ! tryZoomOnce( pinchGesture.delta, gapPrevWorld, pinchGesture.currentFingers.gapWorld );
			if( zoomingEnded )
				break;
		}
	}

	bool tryZoomOnce(float delta, float gapPrevWorld, float gapNewWorld)
	{
		if(!canRefine( gapPrevWorld, gapNewWorld ))
			return false;

		zoomRefined( delta, gapPrevWorld, gapNewWorld );
		
		return true;
	}
	
	void zoomRefined(float delta, float gapPrevWorld, float gapNewWorld)
	{
		revertCamera();
		// A new gap smaller than the old one counts as overshoot. Each adjust halves the range, so
		// after 10 steps its width is about 0.99 / 1024, close to 0.001.
		zoomRange.adjust( delta > 0f, gapNewWorld < gapPrevWorld );
		CameraUtils.ZoomCamera( delta * zoomRange.mid );
	}
	
	void revertCamera()
	{
		Camera.main.transform.localPosition = oldCameraPosition;
	}
	
	bool canRefine(float previousGap, float newGap)
	{
		return Mathf.Abs(newGap - previousGap) > 0.01f;
	}
	
	internal class ZoomRange
	{
		public float min;
		public float max;
		
		public float mid
		{
			get
			{
				return (min + max) / 2;
			}
		}
		
		public void set(float min, float max)
		{
			this.min = min;
			this.max = max;
		}
		
		public void adjust(bool zoomIn, bool hasOvershot)
		{
			if( zoomIn )
			{
				if( hasOvershot )
				{
					max = mid;
				}
				else
				{
					min = mid;
				}
			}
			else
			{
				if( hasOvershot )
				{
					min = mid;
				}
				else
				{
					max = mid;
				}
			}
		}
	}
}
