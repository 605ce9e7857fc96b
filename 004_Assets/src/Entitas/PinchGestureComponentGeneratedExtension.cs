// What Entitas's code generator writes for PinchGestureComponent ([CoreGameRepository], [SingleEntity]).
using UnityEngine;

namespace Entitas
{
	public partial class EntityRepository
	{
		/// <summary>
		/// The one entity carrying the pinch gesture; hasPinchGesture reads a null result as no
		/// gesture.
		/// </summary>
		Entity pinchGestureEntity { get { return GetCollection(Matcher.PinchGesture).GetSingleEntity(); } }

		/// <summary>
		/// Dereferences pinchGestureEntity directly, so call this only when hasPinchGesture is
		/// true.
		/// </summary>
		public PinchGestureComponent pinchGesture { get { return (PinchGestureComponent)pinchGestureEntity.GetComponent(CoreGameComponentIds.PinchGesture); } }

		public bool hasPinchGesture { get { return pinchGestureEntity != null; } }

		public Entity ReplacePinchGesture(float newDelta, ContinuousGesturePhase newPhase, Vector3 newWorldPosition, FingersData newCurrentFingers, FingersData newPreviousFingers)
		{
			var entity = pinchGestureEntity;
			if (entity == null)
			{
				entity = CreateEntity();
			}
			// Reuses or creates the single entity above, then sets a newly built component
			// directly on it.
			var component = new PinchGestureComponent();
			component.delta = newDelta;
			component.phase = newPhase;
			component.worldPosition = newWorldPosition;
			component.currentFingers = newCurrentFingers;
			component.previousFingers = newPreviousFingers;
			entity.ReplaceComponent(CoreGameComponentIds.PinchGesture, component);
			return entity;
		}

		public void RemovePinchGesture()
		{
			// Destroys the entity itself, taking any other components on it as well.
			DestroyEntity(pinchGestureEntity);
		}
	}

	public partial class Matcher
	{
		/// <summary>
		/// Matches entities that hold the component at the pinch gesture index.
		/// </summary>
		public static readonly IEntityMatcher PinchGesture = Matcher.AllOf(CoreGameComponentIds.PinchGesture);
	}
}
