using UnityEngine;
using BattleView;

// A loaded character model and the animator that plays its animations.
public class CharacterModelConfiguration
{
	/// <summary>
	/// Public fields with no checks. Either stays null until it is assigned.
	/// </summary>
	public GameObject Model;
	public IAnimator Animator;
}
