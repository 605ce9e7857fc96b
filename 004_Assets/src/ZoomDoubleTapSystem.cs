/*
 * On each double tap, zooms one 0.5 step toward the max or the min zoom, depending on the tap's
 * zoomingIn flag.
 */
using Entitas;

public class ZoomDoubleTapSystem : IReactiveSubEntitySystem
{
	public IEntityMatcher GetTriggeringMatcher()
	{
		return Matcher.TapGesture;
	}

	public EntityCollectionEventType GetEventType()
	{
		return EntityCollectionEventType.OnEntityAdded;
	}

	public void Execute(Entity[] entities)
	{
		if( Repo.core.hasTapGesture )
		{
			// An active pinch takes priority: the tap component is removed and no zoom is applied.
			if( Repo.core.hasPinchGesture )
			{
				Repo.core.RemoveTapGesture();
				return;
			}

			if( Repo.core.tapGesture.zoomingIn )
			{
				CameraUtils.StopCameraCoroutines();
				CameraUtils.IncrementZoomTowardsMax(0.5f);
			} else
			{
				CameraUtils.StopCameraCoroutines();
				CameraUtils.IncrementZoomTowardsMin(0.5f);
			}

		}
	}
}
