/*
 * Implements INotificationStrategy by only writing each request to the debug log. It schedules,
 * cancels and checks nothing.
 */
using System;
using Hero;

namespace Hero.Notifications
{
	public class LogNotificationStrategy : INotificationStrategy
	{
		#region NotificationStrategy implementation
		public void Init()
		{
		}
		
		public int ScheduleLocalNotification(INotificationData notification)
		{
			var fireDateSeconds = notification.FireDateUnix - HeroTime.UtcNowUnix; 
			DebugLog.Info("Notifications: Scheduling local notification title: \"{0}\" desc: \"{1}\" happening in : {2}s", notification.Title, notification.Description, fireDateSeconds);
			// Every call returns -1 as the id. A caller that keeps ids in a set therefore ends up
			// with one entry however many notifications were logged.
			return -1;
		}
		
		public void ClearNotification(int notificationId)
		{
			DebugLog.Info("Notifications: Cancelling notification [{0}]", notificationId);
		}
		
		public void ClearAllNotifications()
		{
			DebugLog.Info("Notifications: Cancelling all notifications ");
		}
		
		public void RegisterForNotificationReceived(Action<string> callback)
		{
			// The callback is not stored, so it is never invoked.
			DebugLog.Info("Notifications: Registering for Notification Received");
		}
		
		public void CheckForNotifications()
		{
			DebugLog.Info("Notifications: Checking for received notifications");
		}
		#endregion
	}
}
