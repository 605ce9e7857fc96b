/*
 * Serializable group of animators, tweeners and objects, so Unity can serialize them as one field.
 */
using UnityEngine;

[System.Serializable]
public struct SkippableObjects
{
	public Animator[] Animators;
	public UITweener[] Tweeners;
	public GameObject[] ShowOnFinished;
}
