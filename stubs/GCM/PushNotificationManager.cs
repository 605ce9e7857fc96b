// Stand-in for PushNotificationManager of the Google Cloud Messaging push notifications plugin for Android.
// There is no Google Cloud Messaging here: the device never registers, so its registration id never changes.
public static class PushNotificationManager
{
    public static bool registeringDeviceOnGCM;
    public static bool registrationIdChanged;

    public static void RegisterGCMEvents()
    {
    }

    public static void CheckGCMRegistrationAndUpdateIfNecessary()
    {
    }

    public static string GetPlatformId()
    {
        return "Android";
    }
}
