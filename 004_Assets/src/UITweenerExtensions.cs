/*
 * Plays a tweener forward, then rewinds it to its start.
 */
using UnityEngine;

public static class UITweenerExtensions 
{
	public static void ResetToForwardBeginning(this UITweener tweener)
	{
		tweener.PlayForward ();
		tweener.ResetToBeginning ();
	}
}
