/*
 * On awake, keeps its object alive across scene loads, starts tracking with the configured
 * endpoint, then records the funnel awake step and sends device information.
 */
using UnityEngine;
using Alsanor.Tracking;
using Hero.Tracking;

public class InitTracking : MonoBehaviour
{
    void Awake()
    {
        GameObject obj = this.gameObject;
        DontDestroyOnLoad(obj);
        Tracking.Init(MetaData.TrackingEndpoint, true);
        DebugLog.Info("Initialized Alsanor.Tracking");
        OnrampFunnel.Awake.Track();
        TrackAndroidDeviceInformationData pTrackDeviceInformationData = new TrackAndroidDeviceInformationData();
        pTrackDeviceInformationData.Send();
    }
}
