/*
 * Tracks every registered screen view and a focus stack of active ones, whose last entry is the
 * focused screen with unlocked buttons while the rest are locked. It also holds the world-map
 * camera and objects that full-screen views switch off and back on.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ScreenViewManager
{
	private List<IScreenView>		_screens = new List<IScreenView>();
	/// <summary>
	/// Focus stack, ordered from oldest to newest focus.
	/// </summary>
	private List<IScreenView>		_actives = new List<IScreenView>();
	private Camera					_cam;
	private List<GameObject>		_worldMapObjects = new List<GameObject>();
	
	public	ScreenViewManager()
	{
	}
	
	/// <summary>
	/// Separate from the camera set through RegisterWorldMapCamera, which is the one
	/// ToggleWorldMapCam uses.
	/// </summary>
	public Camera	WorldMapUICamera { get; set; }
	
	public void			RegisterView(IScreenView screen)
	{
		_screens.Add(screen);
	}
	
	public void			UnRegisterView(IScreenView screen)
	{
		if(_screens.Contains(screen))
			_screens.Remove(screen);
		if(_actives.Contains(screen))
			_actives.Remove(screen);	
	}
	
	public bool			IsCurrentFocusOfType<T>()
	{
		return(_actives.Count > 0 && _actives[_actives.Count - 1] is T);
	}
	
	public IScreenView	GetCurrentFocus()
	{
		return((_actives.Count > 0) ? _actives[_actives.Count - 1] : null);
	}
	
	public T			GetSreen<T>(string name) where T : class
	{
		// First view with that name, or null if none matches or it is not a T.
		return(_screens.Find(x => x.name == name) as T);
	}
	
	public void			FocusScreen(IScreenView screen)
	{
		for(int i = 0; i < _actives.Count; i++)
		{
			if(_actives[i] == null)
			{
				// Drops destroyed or null entries and steps the index back so the next entry is
				// not skipped.
				_actives.RemoveAt(i--);
				continue;
			}
			if(_actives[i] != screen)
				_actives[i].Lock();
		}
		if(screen != null)
		{
			// Moves the screen to the top: with [A, B], focusing A locks B and yields [B, A] with
			// A unlocked.
			_actives.Remove(screen);
			_actives.Add(screen);
			screen.UnLock();
		}
	}
	
	public void			UnFocusScreen(IScreenView screen)
	{
		if(screen != null)
			screen.Lock();
		if(_actives.Contains(screen))
			_actives.Remove(screen);
		if(_actives.Count > 0)
		{
			IScreenView lastScreen = _actives[_actives.Count - 1];
			if(lastScreen != null)
				lastScreen.UnLock();
		}
	}
	
	public void			RegisterWorldMapCamera(Camera cam)
	{
		_cam = cam;
	}
	
	public void			RegisterWorldMapObject(GameObject worldMapObject)
	{
		_worldMapObjects.Add(worldMapObject);
	}
	
	public void			UnRegisterWorldMapObject(GameObject worldMapObject)
	{
		if(_worldMapObjects.Contains(worldMapObject))
			_worldMapObjects.Remove(worldMapObject);
	}
	
	public void			ToggleWorldMapCam(bool active)
	{

		// Without a registered camera the world-map objects are not toggled either.
		if(_cam != null && _cam.gameObject != null)
		{
			_cam.gameObject.SetActive(active);
			for (int i = 0; i < _worldMapObjects.Count; i++)
			{
				if(_worldMapObjects[i] != null)
					_worldMapObjects[i].SetActive(active);
			}
			
		}
	}
}
