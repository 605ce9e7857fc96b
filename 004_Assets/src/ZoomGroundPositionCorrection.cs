/*
 * On each pinch update, passes CameraUtils.MatchGridPosToScreenPos the world point that lay under
 * the previous finger midpoint together with the current screen midpoint of the fingers.
 */
using Entitas;

public class ZoomGroundPositionCorrectionSystem : IReactiveSubEntitySystem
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

		CameraUtils.MatchGridPosToScreenPos( Repo.core.pinchGesture.worldPosition,
		                                     Repo.core.pinchGesture.currentFingers.fingerMidPoint );
	}
}
