/*
 * Applies a rubber-band effect to panning when the camera view leaves the pan boundary. While a
 * finger is still down, it damps velocity that points away from the boundary. After release, it
 * pulls the velocity toward the boundary on each reaction. Both paths write the velocity back
 * through ReplaceDragGesture and keep the other drag fields.
 */
using Entitas;
using UnityEngine;

public class RubberPanEffectSystem : IReactiveSubEntitySystem
{
	private const float velocitySlowDownFactor		= 0.9f;
	private const float bounceBackAccellerationFactor	= 0.1f;
	private const int 	vectorSimilarityEpsilon 	= 10;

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
		// Only the first triggering entity is examined.
		Entity entity = entities[0];
		if( entity == null || !entity.hasDragGesture )
			return;
		
		bool isOutOfBoundary = CameraUtils.IsCameraViewPortOutOfBoundary();
		bool isFingerPressed = entity.dragGesture.phase != ContinuousGesturePhase.Ended;
		bool shouldSlowDownVelocity = 	  isFingerPressed && isOutOfBoundary;
		bool shouldBounceBack		= 	! isFingerPressed && isOutOfBoundary;
		
		if( shouldSlowDownVelocity )
		{
			slowDownVelocity( entity );
		}
		
		if( shouldBounceBack )
		{
			bounceBack( entity );
		}
	}
	
	void slowDownVelocity(Entity entity)
	{
		Vector2 velocity = entity.dragGesture.velocity;
		Vector2 panBoundaryVector = CameraUtils.VectorToPanBoundary(); 
		
		// Angle between 2 vectors return an unsigned angle. Arbitrary vector won't work
		bool vectorsPointToSameDirection = Mathf.Abs(Vector2.Angle(velocity, panBoundaryVector)) < vectorSimilarityEpsilon;
		// A velocity within 10 degrees of the vector back to the boundary is kept. Otherwise that
		// vector, clamped to the velocity's length, is added at 0.9 weight: velocity (4,0) with
		// boundary vector (-10,0) clamps to (-4,0), and adding (-3.6,0) leaves (0.4,0).
		if( ! vectorsPointToSameDirection )
		{
			Vector2 limitedPanBoundaryVector = Vector2.ClampMagnitude(panBoundaryVector, velocity.magnitude);
			
			velocity += limitedPanBoundaryVector * velocitySlowDownFactor;
		}
		
		replaceDragGesture(entity, velocity);
	}
	
	void bounceBack(Entity entity)
	{
		Vector2 panBoundaryVector = CameraUtils.VectorToPanBoundary();
		// Each reaction adds a tenth of the boundary vector to the velocity.
		Vector3 velocity = entity.dragGesture.velocity + panBoundaryVector * bounceBackAccellerationFactor;
		
		bool attemptingToOvershootBoundary  = Mathf.Abs(Vector2.Angle(velocity, panBoundaryVector)) < vectorSimilarityEpsilon;
		bool hasOvershotBoundary 			= velocity.magnitude > panBoundaryVector.magnitude;
		// Once the velocity points at the boundary and is longer than the boundary vector, it is
		// cut to exactly that vector. E.g. boundary (2,0) and velocity (2.5,0) give (2.7,0), which
		// is then cut to (2,0).
		if( attemptingToOvershootBoundary && hasOvershotBoundary )
		{
			velocity = panBoundaryVector;
		}
		
		replaceDragGesture(entity, velocity);
	}
	
	void replaceDragGesture(Entity entity, Vector2 velocity)
	{
		entity.ReplaceDragGesture( entity.dragGesture.worldPosition,
									     entity.dragGesture.startWorldPosition,
									     velocity,
									     entity.dragGesture.phase,
									     entity.dragGesture.selection );
	}
}
