// Stand-in for Prime31.EtceteraAndroid, Prime31's Etcetera plugin for Android: local notifications.
// There is no Android here: a scheduled notification gets an id and is never shown, so none is ever opened.
namespace Prime31
{
    public static class EtceteraAndroid
    {
        private static int lastNotificationId;

        public static int scheduleNotification(long secondsFromNow, string title, string subtitle, string tickerText, string extraData,
            string smallIcon, string largeIcon, int requestCode)
        {
            lastNotificationId++;
            return lastNotificationId;
        }

        public static void cancelNotification(int notificationId)
        {
        }

        public static void cancelAllNotifications()
        {
        }

        /// <summary>tells notificationReceivedEvent of a notification the app was opened from: none here</summary>
        public static void checkForNotifications()
        {
        }
    }
}
