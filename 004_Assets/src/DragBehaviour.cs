/*
 * Converts a drag gesture from screen space to world space and stores it on the core repository,
 * where the pan systems react to it.
 */
using UnityEngine;

public class DragBehaviour : MonoBehaviour
{
	void OnDrag(DragGesture gesture)
	{
		if( Camera.main == null )
			return;
		 
		Vector3 worldPos = GridUtils.ScreenToWorldPosition(gesture.Position);
		Vector3 startWorldPos = GridUtils.ScreenToWorldPosition(gesture.StartPosition);
		
		// Unprojecting the previous screen position gives a per-update ground delta in x and z,
		// which becomes the drag component's velocity; the selection is passed only for one-finger
		// drags.
		Vector3 prevWorldPos = GridUtils.ScreenToWorldPosition(gesture.Position - gesture.DeltaMove);
		Vector2 worldDelta  = new Vector2(worldPos.x - prevWorldPos.x,  worldPos.z - prevWorldPos.z); // get rid of y axis
		VectorUtils.Orient(ref worldDelta);
		
		Repo.core.ReplaceDragGesture( worldPos, startWorldPos, worldDelta, gesture.Phase, gesture.Fingers.Count == 1 ? gesture.Selection : null );
	}
}
