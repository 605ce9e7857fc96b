/*
 * Defines a single-entity drag gesture component for the CoreGame repository, and an extension
 * that replaces that component with a new velocity while copying all its other fields from the
 * current one.
 */
using Entitas;
using UnityEngine;
using Entitas.CodeGenerator;

[CoreGameRepositoryAttribute]
[SingleEntity]
public class DragGestureComponent : IComponent 
{
	public Vector3 worldPosition;
	public Vector3 startWorldPosition;
	public Vector2 velocity;
	public ContinuousGesturePhase phase;
	public GameObject selection;
}

public static class DragGestureComponentExtension
{
	public static void ExchangeDrag(this EntityRepository repo, Vector2 velocity)
	{
		var dg = repo.dragGesture;
		repo.ReplaceDragGesture (
			dg.worldPosition, 
			dg.startWorldPosition, 
			velocity, 
			dg.phase,
			dg.selection
		);
	}
}
