// Stands in for NGUI's UICenterOnChild: springs the scroll view so that the child nearest the centre of its
// clip region sits in that centre.
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
	public float springStrength = 8f;

	public void Recenter()
	{
		UIScrollView scrollView = GetComponentInParent<UIScrollView>();
		if (scrollView == null) return;
		UIPanel panel = scrollView.panel;
		Vector3[] corners = panel.worldCorners;
		Vector3 center = (corners[2] + corners[0]) * 0.5f;

		Transform closest = null;
		float min = float.MaxValue;
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform child = transform.GetChild(i);
			if (!child.gameObject.activeInHierarchy) continue;
			float distance = (child.position - center).sqrMagnitude;
			if (distance < min)
			{
				min = distance;
				closest = child;
			}
		}
		if (closest == null) return;

		Transform panelTransform = panel.transform;
		Vector3 offset = panelTransform.InverseTransformPoint(closest.position) - panelTransform.InverseTransformPoint(center);
		if (!scrollView.canMoveHorizontally) offset.x = 0f;
		if (!scrollView.canMoveVertically) offset.y = 0f;
		offset.z = 0f;
		SpringPanel.Begin(panel.gameObject, panelTransform.localPosition - offset, springStrength);
	}
}
