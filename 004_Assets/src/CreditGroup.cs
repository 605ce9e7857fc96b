/*
 * Serializable settings for one credits group: objects, illustration, exit point and timing
 * values.
 */
using System;
using UnityEngine;

[Serializable]
public class CreditGroup
{
    public GameObject[] CreditGroups;
    public GameObject CreditIllustration;
    public GameObject ExitPosition;
    public float delay;
    public float centerDelay;
    public float animationTime;
}
