/*
 * Unity component that prepares the camera settings and runs a fixed list of camera systems every
 * LateUpdate while running is true. Start calls Load first, then registers the pan and zoom
 * systems, each wrapped in a ReactiveEntitySystem over Repo.core.
 */
using UnityEngine;
using System.Collections.Generic;
using Entitas;

public class RootSystems : MonoBehaviour
{
	public List<IEntitySystem> systems;

	public CameraSettings CameraSettings;
	public Transform ClampPlane;
	public Collider GridPlane;

	public bool running = true;

	void Awake()
	{
		CameraUtils.singleton.CameraSettings = CameraSettings;
		systems = new List<IEntitySystem>();
	}

	private bool _isRunning;
	private bool loaded = false;
	
	/// <summary>
	/// Runs only once. The inspector planes fill only the settings that are still unset, and the
	/// settings are handed to CameraUtils before Initialize is called.
	/// </summary>
	public void Load()
	{
		if (loaded)
			return;
		
		loaded = true;
		
		if (CameraSettings.ClampPlane == null) {
			CameraSettings.ClampPlane = ClampPlane;
		}
		if (CameraSettings.GridPlane == null) {
			CameraSettings.GridPlane = GridPlane;
		}
		CameraUtils.singleton.CameraSettings = CameraSettings;
		
		CameraSettings.Initialize();
		
		
		Play ();
	}
	
	public void Play()
	{
		running = true;
	}
	
	public void Stop()
	{
		running = false;
	}

	void Start()
	{
		Load ();
		
		addReactive(new RubberPanEffectSystem());
		addReactive(new PanGroundSystem());
		addReactive(new PanGroundInertiaSystem());
		

		addReactive(new ZoomRubberEffectSystem());
		// Zoom either keeps the fingers anchored to the ground or uses the trivial system scaled
		// by the pinch factor; the position correction system is added in both cases, after the
		// zoom system.
		if (CameraSettings.ZoomSticksFingersToGround) {
			addReactive(new ZoomGroundSystem());
		} else {
			var zoomTrivial = new ZoomTrivialSystem();
			zoomTrivial.ZoomPinchFactor = CameraSettings.ZoomPinchFactor;
			addReactive(zoomTrivial);
		}
		addReactive(new ZoomGroundPositionCorrectionSystem());

	}

	void LateUpdate()
	{
		if (!running)
			return;

		if (systems != null)
		{
			// Systems run in the order they were added, each one once per frame.
			for (var i = 0; i < systems.Count; i++)
			{
				systems[i].Execute();
			}
		}
	}

	private void add(IEntitySystem system)
	{
		systems.Add (system);
	}

	private void addReactive(IReactiveSubEntitySystem system)
	{
		systems.Add (new ReactiveEntitySystem(
					Repo.core,
					system
				));
	}
}
