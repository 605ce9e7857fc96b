/*
 * Exposes one pan area's BoxCollider world bounds and the aspect-ratio range it applies to.
 */
using UnityEngine;

public class PanAreaAspectConfig : MonoBehaviour {
    public float MinAspect;
    public float MaxAspect;
    public Bounds Bounds
    {
        get
        {
            var bounds = gameObject.GetComponent<BoxCollider>().bounds;
            return bounds;
        }
    }
}
