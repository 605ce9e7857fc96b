/*
 * Lazily created singleton that looks up the scene's GameFlowManager component on request.
 */
using UnityEngine;

public class GameFlowManagerView
{

	static GameFlowManagerView _instance;

	public GameFlowManagerView ()
	{

	}
	public static GameFlowManagerView _Instance{
		get{
			if (_instance == null) {
				_instance = new GameFlowManagerView();
			}
			return _instance;
		}
	}
	public GameFlowManager GetGameFlowManager(){
		// Searches anew on each call and yields null when no such component exists.
		return Object.FindObjectOfType(typeof(GameFlowManager)) as GameFlowManager;
	}
}
