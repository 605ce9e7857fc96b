/*
 * Routes battle touches. Load finds the main and UI cameras and installs a global touch filter
 * that pings the runner and drops touches landing on UI-layer colliders. OnTap raycasts from the
 * battle camera against Default-layer colliders. A hit on a tile that the runner accepts stops
 * pending double taps, and anything else counts as a click outside the battlefield.
 */
using UnityEngine;
using Alsanor.Services.ErrorAnalytics;

namespace BattleView
{
public class UserInput : MonoBehaviour
{
	public Camera BattleCamera;
	public Camera UICamera;
	public BattleRunnerView Runner;
	
	int uiLayerMask;

	public void StopInputs()
	{
		gameObject.SetActive(false);
	}

	public void Load()
	{
		GameObject main = GameObject.Find( "Main Camera" );
		BattleCamera = main.GetComponent<Camera>();
		
		// Layer 8 as a bitmask is 256. Clearing that bit hides UI-layer objects from the battle
		// camera and leaves the other layers as they were.
		uiLayerMask = 1 << 8;
		
		BattleCamera.cullingMask = BattleCamera.cullingMask & ~uiLayerMask;

		this.UICamera = NGUITools.FindCameraForLayer(8);
		
		FingerGestures.GlobalTouchFilter += FilterUIInput;
	}

	/// <summary>
	/// Every touch first notifies the runner. The filter then returns false when a UI-layer
	/// collider lies within 100 units under the touch, so world gestures receive only touches that
	/// miss the UI.
	/// </summary>
	bool FilterUIInput( int fingerIndex, Vector2 position )
	{
		if (Runner != null && Runner.IsLoaded){
			Runner.HandleOnScreenTouched ();
		} else {
			Log.Warning ("Runner is either null or not initialized", "" + (Runner == null), null);
		}

		RaycastHit hit;
		bool raycastHit = TryRaycast( uiLayerMask, position, this.UICamera, 100.0f, out hit );

		return !raycastHit;
	}
	


	/// <summary>
	/// Forces the gestures of every two-tap recognizer into the Failed state, so a tap that already
	/// selected a tile cannot also finish a double tap.
	/// </summary>
	void CancelDoubleTapGesture(){
		foreach (var r in FingerGestures.RegisteredGestureRecognizers) {
			if (r is TapRecognizer) {
				var t = r as TapRecognizer;
				if (t.RequiredTaps == 2) {
					foreach (var g in t.Gestures) {
						g.State = GestureRecognitionState.Failed;
					}
				}
			}
		}
	}

	public void OnTap( TapGesture gesture )
	{
		if ( CheckAndHandleHitOnWorldElement( gesture ) )
		{
			CancelDoubleTapGesture ();
			return;
		}

		// This path is also taken when a tile is hit but the runner rejects the selection.
		ClickOutsideOfBattlefield();
	}
	
	bool CheckAndHandleHitOnWorldElement( Gesture gesture )
	{
		// The battle camera is looked up again if it was never set. Without one the tap counts as
		// a miss.
		if ( BattleCamera == null )
		{
			GameObject main = GameObject.Find( "Main Camera" );
			if ( main == null )
			{
				return false;
			}
			BattleCamera = main.GetComponent<Camera>();
		}

		int layerMask = 1 << 0;
		RaycastHit hit;
		bool raycastHit = TryRaycast( layerMask, gesture.Position, BattleCamera, 1500.0f, out hit );

		if ( raycastHit && hit.collider != null && hit.collider.gameObject != null )
		{
			Tile3dView tileView = hit.collider.gameObject.GetComponent<Tile3dView>();
			if ( tileView != null )
			{
				return Select(tileView.X, tileView.Y);
			}
		}
		return false;
	}

	void ClickOutsideOfBattlefield()
	{
		if ( Runner.IsLoaded )
		{
			Runner.SelectOutside();
		}
		else
		{
			Log.Warning( "BattleRunnerView cant recieve input yet" );
		}
	}

	bool Select( int X, int Y )
	{
		if ( Runner.IsLoaded )
		{
			return Runner.SelectObject( X, Y );
		}
		else
		{
			Log.Warning( "BattleRunnerView cant recieve input yet" );
			return false;
		}
	}
	
	bool TryRaycast( int layerMask, Vector2 position, Camera camera, float distance, out RaycastHit hit )
	{
		if ( camera == null )
		{
			hit = new RaycastHit();
			return false;
		}
		
		return Physics.Raycast( camera.ScreenPointToRay( position ), out hit, distance, layerMask );
	}
}
}
