/*
 * Forwards a tap on a fullscreen blocker to the optional OnBlockedTap handler.
 */
using UnityEngine;
using System;

public class FullscreenBlockerView : MonoBehaviour {

    public Action OnBlockedTap { get; set; }

	public void HandleTap() {
		if(OnBlockedTap != null)
            OnBlockedTap();
	}
}
