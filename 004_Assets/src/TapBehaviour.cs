/*
 * Records each double tap on the core tap component; the first one sets zoomingIn to true and each
 * later one flips the stored flag.
 */
using UnityEngine;

public class TapBehaviour : MonoBehaviour
{
	void OnDoubleTap(TapGesture gesture)
	{
		if(Camera.main == null) {
			return;
		}

		Vector3 worldPos = GridUtils.ScreenToWorldPosition(gesture.Position);

		if( Repo.core.hasTapGesture )
		{
			Repo.core.ReplaceTapGesture( gesture.Position, worldPos, gesture.Selection, gesture.Taps, !Repo.core.tapGesture.zoomingIn );
		}
		else
		{
			Repo.core.SetTapGesture( gesture.Position, worldPos, gesture.Selection, gesture.Taps, true );
		}
	}
}
