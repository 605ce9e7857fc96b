/*
 * Platform hook for local notifications: schedule one from INotificationData, which returns an
 * int; clear one by its int id or clear all; and receive notifications through a string callback.
 */
using System;

namespace Hero.Notifications
{
	public interface INotificationStrategy
	{
		void Init();
		int ScheduleLocalNotification(INotificationData notificationData);
		void ClearNotification(int notificationId);
		void ClearAllNotifications();
		void RegisterForNotificationReceived(Action<string> callback);
		void CheckForNotifications();
	}
}
