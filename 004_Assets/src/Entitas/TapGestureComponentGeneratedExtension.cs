// What Entitas's code generator writes for TapGestureComponent ([CoreGameRepository], [SingleEntity]).
using UnityEngine;

namespace Entitas
{
	public partial class EntityRepository
	{
		/// <summary>
		/// The one entity carrying the tap gesture; hasTapGesture reads a null result as no tap.
		/// </summary>
		Entity tapGestureEntity { get { return GetCollection(Matcher.TapGesture).GetSingleEntity(); } }

		/// <summary>
		/// Dereferences tapGestureEntity directly, so call this only when hasTapGesture is true.
		/// </summary>
		public TapGestureComponent tapGesture { get { return (TapGestureComponent)tapGestureEntity.GetComponent(CoreGameComponentIds.TapGesture); } }

		public bool hasTapGesture { get { return tapGestureEntity != null; } }

		public Entity SetTapGesture(Vector3 newScreenPosition, Vector3 newWorldPosition, GameObject newSelection, int newNumTaps, bool newZoomingIn)
		{
			// Unlike ReplaceTapGesture, this always creates a new entity, even when a tap entity
			// already exists.
			var entity = CreateEntity();
			entity.ReplaceComponent(CoreGameComponentIds.TapGesture, NewTapGesture(newScreenPosition, newWorldPosition, newSelection, newNumTaps, newZoomingIn));
			return entity;
		}

		public Entity ReplaceTapGesture(Vector3 newScreenPosition, Vector3 newWorldPosition, GameObject newSelection, int newNumTaps, bool newZoomingIn)
		{
			// Reuses the existing tap entity or creates one, then swaps in a freshly built
			// component.
			var entity = tapGestureEntity;
			if (entity == null)
			{
				entity = CreateEntity();
			}
			entity.ReplaceComponent(CoreGameComponentIds.TapGesture, NewTapGesture(newScreenPosition, newWorldPosition, newSelection, newNumTaps, newZoomingIn));
			return entity;
		}

		public void RemoveTapGesture()
		{
			// Destroys the entity itself, not just the tap component.
			DestroyEntity(tapGestureEntity);
		}

		/// <summary>
		/// Shared by Set and Replace, so both fill the five fields in the same way.
		/// </summary>
		static TapGestureComponent NewTapGesture(Vector3 newScreenPosition, Vector3 newWorldPosition, GameObject newSelection, int newNumTaps, bool newZoomingIn)
		{
			var component = new TapGestureComponent();
			component.screenPosition = newScreenPosition;
			component.worldPosition = newWorldPosition;
			component.selection = newSelection;
			component.numTaps = newNumTaps;
			component.zoomingIn = newZoomingIn;
			return component;
		}
	}

	public partial class Matcher
	{
		/// <summary>
		/// Matches entities that hold the component at the tap gesture index.
		/// </summary>
		public static readonly IEntityMatcher TapGesture = Matcher.AllOf(CoreGameComponentIds.TapGesture);
	}
}
