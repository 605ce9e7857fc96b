/*
 * Chooses pan bounds for the current screen's width-to-height ratio. The first list entry whose
 * open range strictly contains it wins: 1920/1080 ≈ 1.78 fits (1.7, 1.8), but a ratio equal to a
 * limit does not. With no match, the first entry is used, so the list needs at least one entry.
 */
using UnityEngine;
using System.Collections.Generic;

public class PanAreaConfig : MonoBehaviour {
    public List<PanAreaAspectConfig> BoundsList;

    public Bounds Bounds
    {
        get
        {
            var aspect = (float)Screen.width / (float)Screen.height;
            foreach (var PanAreaAspectConfig in BoundsList)
            {
                if (aspect > PanAreaAspectConfig.MinAspect && aspect < PanAreaAspectConfig.MaxAspect)
                {
                    DebugLog.Info("Found matching Bounds for aspect:{0} : {1}",aspect, PanAreaAspectConfig.gameObject.name);
                    return PanAreaAspectConfig.Bounds;
                }
            }
            DebugLog.Info("Found no matching Bounds for aspect:{0}. Taking default {1}",aspect, BoundsList[0].gameObject.name);
            return BoundsList[0].Bounds;
        }
    }
}
