/*
 * Implements INotificationStrategy on Android by handing scheduling, cancelling and
 * received-notification checks to the plugin's static calls. An absolute Unix fire time is turned
 * into a delay in seconds. The device API level is read once through JNI and cached to choose the
 * icon argument.
 */
using System;

namespace Hero.Notifications
{
	public class AndroidNotificationStrategy : INotificationStrategy
	{
		/// <summary>
		/// A value of -1 means the API level has not been read yet. The first get reads
		/// Build.VERSION.SDK_INT through JNI and caches it for later calls.
		/// </summary>
		private int __currentApiLevel = -1;
		private int CurrentApiLevel
		{
			get 
			{
				if (this.__currentApiLevel == -1)
				{
					
					using (var version = new UnityEngine.AndroidJavaClass ("android.os.Build$VERSION")) 
					{
						this.__currentApiLevel = version.GetStatic<int> ("SDK_INT");
					}
				}
				
				return this.__currentApiLevel;
			}
		}
#region NotificationStrategy implementation
		public void Init()
		{
		}

		public int ScheduleLocalNotification(INotificationData notificationData)
		{
			// The delay is relative to now: a fire time of 1,000,600 with a current time of
			// 1,000,000 gives 600 seconds. A past fire time gives a negative delay.
			var fireDateSeconds = notificationData.FireDateUnix - HeroTime.UtcNowUnix;
			int id = Prime31.EtceteraAndroid.scheduleNotification(fireDateSeconds, notificationData.Title, notificationData.Description, notificationData.Description, notificationData.Type, "ic_warlords_small",
				CurrentApiLevel != 24 ? "app_icon" : string.Empty, -1); 
			return id;
		}
		
		public void ClearNotification(int notificationId)
		{
			Prime31.EtceteraAndroid.cancelNotification(notificationId);

		}
		
		public void ClearAllNotifications()
		{
			Prime31.EtceteraAndroid.cancelAllNotifications();
				
		}

		public void RegisterForNotificationReceived(Action<string> callback){
			// Each call adds another subscription to the plugin's event, so registering twice
			// delivers each notification twice.
			Prime31.EtceteraAndroidManager.notificationReceivedEvent += callback;
		}
		
		public void CheckForNotifications(){
			Prime31.EtceteraAndroid.checkForNotifications();
		}
#endregion
	}
}
