// What Entitas's code generator writes for DragGestureComponent ([CoreGameRepository], [SingleEntity]).
using UnityEngine;

namespace Entitas
{
	public partial class Entity
	{
		/// <summary>
		/// Casts whatever sits at the drag gesture index to DragGestureComponent; check
		/// hasDragGesture before reading.
		/// </summary>
		public DragGestureComponent dragGesture { get { return (DragGestureComponent)GetComponent(CoreGameComponentIds.DragGesture); } }

		public bool hasDragGesture { get { return HasComponent(CoreGameComponentIds.DragGesture); } }

		public void ReplaceDragGesture(Vector3 newWorldPosition, Vector3 newStartWorldPosition, Vector2 newVelocity, ContinuousGesturePhase newPhase, GameObject newSelection)
		{
			// Each call builds a new component instead of changing the stored one, so instances
			// read earlier keep their values.
			var component = new DragGestureComponent();
			component.worldPosition = newWorldPosition;
			component.startWorldPosition = newStartWorldPosition;
			component.velocity = newVelocity;
			component.phase = newPhase;
			component.selection = newSelection;
			ReplaceComponent(CoreGameComponentIds.DragGesture, component);
		}
	}

	public partial class EntityRepository
	{
		/// <summary>
		/// Every repository member goes through this lookup of the one entity carrying the drag
		/// gesture; hasDragGesture reads a null result as no gesture.
		/// </summary>
		Entity dragGestureEntity { get { return GetCollection(Matcher.DragGesture).GetSingleEntity(); } }

		public DragGestureComponent dragGesture { get { return dragGestureEntity.dragGesture; } }

		public bool hasDragGesture { get { return dragGestureEntity != null; } }

		public Entity ReplaceDragGesture(Vector3 newWorldPosition, Vector3 newStartWorldPosition, Vector2 newVelocity, ContinuousGesturePhase newPhase, GameObject newSelection)
		{
			var entity = dragGestureEntity;
			// Reuses the existing drag entity and creates one only when none exists, so repeated
			// calls keep a single entity.
			if (entity == null)
			{
				entity = CreateEntity();
			}
			entity.ReplaceDragGesture(newWorldPosition, newStartWorldPosition, newVelocity, newPhase, newSelection);
			return entity;
		}

		public void RemoveDragGesture()
		{
			// Destroys the whole entity, so any other components on it go as well.
			DestroyEntity(dragGestureEntity);
		}
	}

	public partial class Matcher
	{
		public static readonly IEntityMatcher DragGesture = Matcher.AllOf(CoreGameComponentIds.DragGesture);
	}
}
