// Stands in for NGUI's UIRect: the base of widgets and panels, with their alpha and their anchors.
using UnityEngine;

/// <summary>
/// Keeps four anchor points and, depending on updateAnchors, recomputes them on enable, on start or
/// every update. Each anchored edge sits at a fraction (relative) between its target's left and
/// right (or bottom and top) edges, plus a whole-number offset (absolute), all in this rect's
/// parent's space. The four edges go to OnAnchor, which does nothing here.
/// </summary>
public abstract class UIRect : MonoBehaviour
{
	public enum AnchorUpdate
	{
		OnEnable,
		OnUpdate,
		OnStart,
		OnlyOnEnable,
	}

	[System.Serializable]
	public class AnchorPoint
	{
		public Transform target;
		public float relative;
		public int absolute;

		public AnchorPoint() { }

		public AnchorPoint(float relative)
		{
			this.relative = relative;
		}

		public void Set(Transform target, float relative, float absolute)
		{
			this.target = target;
			this.relative = relative;
			this.absolute = Mathf.FloorToInt(absolute + 0.5f);
		}
	}

	public AnchorPoint leftAnchor = new AnchorPoint();
	public AnchorPoint rightAnchor = new AnchorPoint(1f);
	public AnchorPoint bottomAnchor = new AnchorPoint();
	public AnchorPoint topAnchor = new AnchorPoint(1f);
	public AnchorUpdate updateAnchors = AnchorUpdate.OnUpdate;

	public GameObject cachedGameObject { get { return gameObject; } }
	public Transform cachedTransform { get { return transform; } }

	public abstract float alpha { get; set; }

	bool isAnchored
	{
		get { return leftAnchor.target != null || rightAnchor.target != null || bottomAnchor.target != null || topAnchor.target != null; }
	}

	protected virtual void OnEnable()
	{
		if (updateAnchors == AnchorUpdate.OnEnable || updateAnchors == AnchorUpdate.OnlyOnEnable) UpdateAnchors();
	}

	protected virtual void OnDisable() { }

	protected virtual void Start()
	{
		if (updateAnchors == AnchorUpdate.OnStart) UpdateAnchors();
	}

	protected virtual void Update()
	{
		if (updateAnchors == AnchorUpdate.OnUpdate) UpdateAnchors();
	}

	public void ResetAndUpdateAnchors()
	{
		UpdateAnchors();
	}

	public void ParentHasChanged()
	{
		if (updateAnchors == AnchorUpdate.OnEnable || updateAnchors == AnchorUpdate.OnStart) UpdateAnchors();
	}

	public void SetAnchor(Transform t)
	{
		Vector3[] sides = cornersInParent;
		Vector3[] target = SidesOf(t);
		leftAnchor.Set(t, 0f, sides[0].x - target[0].x);
		rightAnchor.Set(t, 1f, sides[2].x - target[2].x);
		bottomAnchor.Set(t, 0f, sides[0].y - target[0].y);
		topAnchor.Set(t, 1f, sides[2].y - target[2].y);
		UpdateAnchors();
	}

	// The rect's own corners (bottom left, top left, top right, bottom right) in its parent's space.
	protected virtual Vector3[] cornersInParent
	{
		get
		{
			Vector3 p = transform.localPosition;
			return new Vector3[] { p, p, p, p };
		}
	}

	// Moves the edges that have an anchor to where their targets say.
	protected virtual void OnAnchor(float left, float bottom, float right, float top, bool horizontal, bool vertical) { }

	void UpdateAnchors()
	{
		if (!isAnchored) return;
		Vector3[] own = cornersInParent;
		float left = own[0].x, bottom = own[0].y, right = own[2].x, top = own[2].y;
		bool horizontal = leftAnchor.target != null || rightAnchor.target != null;
		bool vertical = bottomAnchor.target != null || topAnchor.target != null;
		if (leftAnchor.target != null) left = Edge(leftAnchor, true);
		if (rightAnchor.target != null) right = Edge(rightAnchor, true);
		if (bottomAnchor.target != null) bottom = Edge(bottomAnchor, false);
		if (topAnchor.target != null) top = Edge(topAnchor, false);
		OnAnchor(left, bottom, right, top, horizontal, vertical);
	}

	float Edge(AnchorPoint anchor, bool horizontal)
	{
		Vector3[] sides = SidesOf(anchor.target);
		float from = horizontal ? sides[0].x : sides[0].y;
		float to = horizontal ? sides[2].x : sides[2].y;
		return Mathf.Lerp(from, to, anchor.relative) + anchor.absolute;
	}

	// The corners of a target (its widget's rect, or its position) in this rect's parent's space.
	Vector3[] SidesOf(Transform t)
	{
		Vector3[] corners;
		UIWidget widget = t.GetComponent<UIWidget>();
		if (widget != null) corners = widget.worldCorners;
		else corners = new Vector3[] { t.position, t.position, t.position, t.position };
		Transform parent = transform.parent;
		for (int i = 0; i < corners.Length; ++i)
			if (parent != null) corners[i] = parent.InverseTransformPoint(corners[i]);
		return corners;
	}
}
