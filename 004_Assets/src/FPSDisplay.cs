/*
 * Shows the frame rate reported by an FPSWatcher in this object's GUIText and colours it by speed.
 * Start disables the component when no GUIText is present and otherwise subscribes to the
 * watcher's change event.
 */
using System;
using UnityEngine;

using Tools;

public class FPSDisplay : MonoBehaviour
{
	public FPSWatcher watcher;

	// Use this for initialization
	void Start()
	{		
		if (!GetComponent<GUIText>())
		{
			DebugLog.Info("UtilityFramesPerSecond needs a GUIText component!");
			enabled = false;
			return;
		}
		
		// Moves the text 250 pixels in from the screen's right edge.
		GetComponent<GUIText>().pixelOffset = new Vector2(Screen.width - 250, 0);
		watcher.OnFPSChanged     += OnFPSChanged;
	}

	public void OnFPSChanged(float fps) {
		
		string text = String.Format("Frames: {0:F2}", fps);

		GetComponent<GUIText>().text = text;
		
		// Colours by threshold. For example, 25 fps is yellow, 9.5 is red and 30 or more is black.
		if (fps < 10)
				GetComponent<GUIText>().material.color = Color.red;
		else if (fps < 30)
				GetComponent<GUIText>().material.color = Color.yellow;
		else
				GetComponent<GUIText>().material.color = Color.black;

	}
}
