/*
 * Moves the camera holder by the drag velocity each time the drag component is replaced. Once the
 * drag has ended with zero velocity, it removes the component, which ends the pan.
 */
using Entitas;
using UnityEngine;

public class PanGroundSystem : IReactiveSubEntitySystem
{
	public IEntityMatcher GetTriggeringMatcher()
	{
		return Matcher.DragGesture;
	}

	public EntityCollectionEventType GetEventType()
	{
		return EntityCollectionEventType.OnEntityAdded;
	}

	public void Execute(Entity[] entities)
	{
		if( !Repo.core.hasDragGesture )
			return;
		
		DragGestureComponent dragGesture = Repo.core.dragGesture;
		Vector2 velocity = dragGesture.velocity;
		bool velocityIsZeroAndPhaseIsOver = velocity.Equals( Vector2.zero ) && dragGesture.phase == ContinuousGesturePhase.Ended;
		if( velocityIsZeroAndPhaseIsOver )
		{
			Repo.core.RemoveDragGesture();
		}
		else
		{
			CameraUtils.MoveCameraHolder( velocity );
			
			// Leaving the pan boundary passes a zero velocity to ExchangeDrag, but only after this
			// move has already been applied.
			if( CameraUtils.IsCameraViewPortOutOfBoundary() )
			{
				Repo.core.ExchangeDrag( Vector2.zero );
			}
		}
	}
}
