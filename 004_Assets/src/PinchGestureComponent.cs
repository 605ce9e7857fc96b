/*
 * Single-entity pinch state on the core repository, filled by PinchBehaviour and read by the zoom
 * systems.
 */
using UnityEngine;
using Entitas;
using Entitas.CodeGenerator;

[SingleEntity]
[CoreGameRepository]
public class PinchGestureComponent : IComponent
{
	public float delta;
	public ContinuousGesturePhase phase;
	public Vector3 worldPosition;
	public FingersData currentFingers;
	public FingersData previousFingers;
}

public static class PinchGestureComponentExtension
{
	/// <summary>
	/// Replaces only delta and copies every other field from the current component, so a pinch
	/// component must already exist.
	/// </summary>
	public static void ReplacePinchDelta(this Entitas.EntityRepository repo, float delta)
	{
		PinchGestureComponent pinchGesture = repo.pinchGesture;
		repo.ReplacePinchGesture(delta, pinchGesture.phase, pinchGesture.worldPosition, pinchGesture.currentFingers, pinchGesture.previousFingers);
	}
}
