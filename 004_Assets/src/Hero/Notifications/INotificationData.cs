using System;

namespace Hero.Notifications
{
	/// <summary>
	/// What a notification strategy needs to schedule a local notification.
	/// </summary>
	public interface INotificationData
	{
		string Type { get; }
		string Title { get; }
		string Description { get; }
		/// <summary>
		/// Absolute fire time in Unix seconds, not a delay from now.
		/// </summary>
		int FireDateUnix { get; }
	}
}
