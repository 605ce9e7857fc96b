// Stands in for NGUI's SpringPosition: eases an object's local position to a target frame by frame.
using UnityEngine;

public class SpringPosition : MonoBehaviour
{
	public Vector3 target;
	public float strength = 10f;

	void Update()
	{
		Vector3 after = Vector3.Lerp(transform.localPosition, target, 1f - Mathf.Exp(-strength * Time.deltaTime));
		if ((after - target).sqrMagnitude < 0.01f)
		{
			after = target;
			enabled = false;
		}
		transform.localPosition = after;
	}
}
