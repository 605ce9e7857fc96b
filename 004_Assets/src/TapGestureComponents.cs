/*
 * Single-entity record of the last double tap, which ZoomDoubleTapSystem reads to choose the zoom
 * direction.
 */
using UnityEngine;
using Entitas;
using Entitas.CodeGenerator;

[CoreGameRepository]
[SingleEntity]
public class TapGestureComponent : IComponent
{
	public Vector3 screenPosition;
	public Vector3 worldPosition;
	public GameObject selection;
	public int numTaps;
	public bool zoomingIn;
}
