/*
 * Keeps one line renderer per outline type and draws or hides a polyline for a type on request.
 * The renderers are created at Start as children of this object, with colours taken from the
 * naming conventions.
 */
using System.Collections.Generic;
using BattleView.StackSize;
using UnityEngine;
using ILineRenderer = BattleView.ILineRenderer;

public class LineRendererController : MonoBehaviour, ILineRenderer
{
	public LineRenderer LineRendererPrefab;

	private Dictionary<OutlineType, LineRenderer> _lineRenderers = new Dictionary<OutlineType, LineRenderer>();

	void Start()
	{
		// Only the first three OutlineType values, 0 to 2, get renderers. ShowOutline and
		// HideOutline throw KeyNotFoundException for any other type, and for every type before
		// Start has run.
		for (int i = 0; i < 3; i++)
			InitializeLineRenderer((OutlineType)i);
	}

	void InitializeLineRenderer(OutlineType outlineType)
	{
		var lineRendererInstance = GameLoader.InstantiatePrefab<LineRenderer>(LineRendererPrefab.gameObject);

		lineRendererInstance.transform.parent = transform;
		lineRendererInstance.transform.position = Vector3.zero;

		var outlineColor = NamingConventions.Assets.BattlefieldOutlineColor(outlineType);
		// A Color built from three components has alpha 1; for Aoe outlines it is then set to 0.
		var unityOutlineColor = new Color(outlineColor.x, outlineColor.y, outlineColor.z);

		if (outlineType == OutlineType.Aoe)
			unityOutlineColor.a = 0;

		lineRendererInstance.SetColors(unityOutlineColor, unityOutlineColor);

		_lineRenderers.Add(outlineType, lineRendererInstance);
	}

	public void ShowOutline(OutlineType outlineType, List<Vector3> positions)
	{
		var lineRenderer = _lineRenderers[outlineType];

		// The vertex count is set to the list length before the positions are written, so a
		// shorter list drops points left over from an earlier outline.
		lineRenderer.SetVertexCount(positions.Count);

		for (int i = 0; i < positions.Count; i++)
			lineRenderer.SetPosition(i, positions[i]);

		lineRenderer.gameObject.SetActive(true);
	}

	public void HideOutline(OutlineType outlineType)
	{
		_lineRenderers[outlineType].gameObject.SetActive(false);
	}
}
