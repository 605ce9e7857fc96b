// Stand-in for Prime31.EtceteraAndroidManager, the events of Prime31's Etcetera plugin for Android.
// No notification is ever opened here, so notificationReceivedEvent is never raised.
using System;

namespace Prime31
{
    public static class EtceteraAndroidManager
    {
        public static event Action<string> notificationReceivedEvent
        {
            add { }
            remove { }
        }
    }
}
