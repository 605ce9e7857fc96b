// Stands in for NGUI's TweenTransform: moves, turns and scales its object from one transform to another.
using UnityEngine;

public class TweenTransform : UITweener
{
	public Transform from;
	public Transform to;

	Vector3 mPos;
	Quaternion mRot;
	Vector3 mScale;
	bool mCached;

	/// <summary>
	/// Unlike NGUI's TweenTransform, this stub has no parentWhenFinished option and ignores
	/// isFinished.
	/// </summary>
	protected override void OnUpdate(float factor, bool isFinished)
	{
		if (to == null) return;
		if (!mCached)
		{
			mCached = true;
			mPos = transform.position;
			mRot = transform.rotation;
			mScale = transform.localScale;
		}
		Vector3 fromPos = from != null ? from.position : mPos;
		Quaternion fromRot = from != null ? from.rotation : mRot;
		Vector3 fromScale = from != null ? from.localScale : mScale;
		transform.position = fromPos * (1f - factor) + to.position * factor;
		transform.rotation = Quaternion.Slerp(fromRot, to.rotation, factor);
		transform.localScale = fromScale * (1f - factor) + to.localScale * factor;
	}
}
