// Stand-in for Prime31.EtceteraAndroid, Prime31's Etcetera plugin for Android: local notifications.
// There is no Android here: a scheduled notification gets an id and is logged (its id, the seconds until it fires and
// its title), and is never shown, so none is ever opened.
using UnityEngine;

namespace Prime31
{
    public static class EtceteraAndroid
    {
        private static int lastNotificationId;

        public static int scheduleNotification(long secondsFromNow, string title, string subtitle, string tickerText, string extraData,
            string smallIcon, string largeIcon, int requestCode)
        {
            lastNotificationId++;
            Debug.Log("Etcetera: notification " + lastNotificationId + " scheduled in " + secondsFromNow + "s: " + title);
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
