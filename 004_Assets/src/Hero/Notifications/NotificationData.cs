using System;
using Hero.Network;

namespace Hero.Notifications
{
	/// <summary>
	/// Notification data. This class defines what will be managed becoming a notification.
	/// </summary>
	public class NotificationData : INotificationData
	{
		/// <summary>
		/// Leaves every property at its default, so the strings stay null and FireDateUnix stays 0
		/// until a caller sets them; callers can fill the object through property setters or an
		/// object initializer.
		/// </summary>
		public NotificationData()
		{
		}
		
		/// <summary>
		/// Use this property to manage notifications from diferent systems
		/// </summary>
		/// <value>The type.</value>
		public string Type { get; set; }
		
		/// <summary>
		/// Title of the notification
		/// </summary>
		/// <value>The title.</value>
		public string Title { get; set; }
		
		/// <summary>
		/// Description of the notification
		/// </summary>
		/// <value>The description.</value>
		public string Description { get; set; }
		
		/// <summary>
		/// The icon to be used on the notification bar. 
		/// Android: place the icon under the Resources folder , and pass its name without extension as this property value
		/// IOS: This property is not used, the Icon configured in Xcode project will be used
		/// </summary>
		/// <value>The icon.</value>
		public string Icon { get; set; }
		
		/// <summary>
		/// date and time to actullay trigger the notification
		/// </summary>
		/// <value>The fire date unix.</value>
		public int FireDateUnix { get; set; }
	}
}
