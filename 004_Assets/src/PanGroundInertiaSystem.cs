/*
 * After a drag has ended, cuts its velocity by 15% on each reaction and hands the reduced value to
 * ExchangeDrag, snapping it to zero once it is small enough.
 */
using Entitas;
using UnityEngine;

public class PanGroundInertiaSystem : IReactiveSubEntitySystem
{
	private const float friction = 0.15f;
	private const float epsilon = 0.0001f;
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
		if( Repo.core.hasDragGesture )
		{
			Vector2 inertia = Repo.core.dragGesture.velocity;
			
			if( !inertia.Equals( Vector2.zero ) &&
			    Repo.core.dragGesture.phase == ContinuousGesturePhase.Ended )
			{
				float x = inertia.x * ( 1f - friction );
				float y = inertia.y * ( 1f - friction );
			
				// Each step removes 0.15 of each component, so the reset fires when both
				// components are below about 0.00067 in magnitude; e.g. 0.0005 loses 0.000075,
				// which is under epsilon.
				bool isSlowEnoughToReset = Mathf.Abs(x - inertia.x) < epsilon && Mathf.Abs(y - inertia.y) < epsilon;
				if( isSlowEnoughToReset )
				{
					Repo.core.ExchangeDrag( Vector2.zero );
				}
				else
				{
					Repo.core.ExchangeDrag( new Vector2(x, y) );
				}
			}
		}
	}
}
