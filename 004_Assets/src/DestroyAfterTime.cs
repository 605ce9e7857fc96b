/*
 * Destroys its own game object Seconds seconds after the component starts.
 */
using UnityEngine;

public class DestroyAfterTime : MonoBehaviour {

	public float Seconds = 1;

	void Start()
	{
		Destroy( gameObject, Seconds );
	}
}
