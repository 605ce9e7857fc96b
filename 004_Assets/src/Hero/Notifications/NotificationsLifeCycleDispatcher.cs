using Hero;
using UnityEngine;
using Hero.Models;
using Hero.Tracking;

namespace Hero.Notifications
{
	/// <summary>
	/// Ties notifications to the app's lifecycle: they are cleared while the app is in front and
	/// rebuilt when it pauses or quits.
	/// </summary>
	public class NotificationsLifeCycleDispatcher : MonoBehaviour
	{
		bool isPaused = false;

		NotificationsController notificationsController;
		
		void Awake()
		{
			// Kept across scene loads so pause and quit events keep arriving.
			DontDestroyOnLoad(this.gameObject);	
		}
		
		void Start()
		{
			isPaused = false; // If we quit and re-enter the app, we need to reset this

			// Cleanup old notifications scheduled on game exit
			UnscheduleAllNotifications();
		}
		
		void OnApplicationQuit ()
		{
			// A quit while paused skips the update, since the pause already rebuilt the
			// notifications.
			if(isPaused == false)
			{
				UpdateAllNotifications();
			}
		}

		void OnApplicationPause (bool paused)
		{
			isPaused = paused;
			
			if(isPaused)
			{
				UpdateAllNotifications();
			}
			else
			{
				// Cleanup old notifications scheduled on game pause
				if(notificationsController != null)
				{
					notificationsController.CheckForNotifications();
				}
				UnscheduleAllNotifications();
			}
		}
		
		public void Init(GameModel gameModel, TrackingController trackingController)
		{
			// Until Init runs, the controller is null and every lifecycle event does nothing.
			notificationsController = new NotificationsController(gameModel, trackingController);

			// Cleanup old notifications scheduled on game init
			notificationsController.UnscheduleAllNotifications();
		}
		
		void UnscheduleAllNotifications()
		{
			if(notificationsController != null)
			{
				notificationsController.UnscheduleAllNotifications();
			}
		}
		
		void UpdateAllNotifications()
		{
			if(notificationsController != null)
			{
				notificationsController.UpdateAllNotifications();
			}
		}
	}
}
