/*
 * Keeps the device's local notifications in step with the game state. UpdateAllNotifications
 * cancels everything, then runs a scheduler per game feature; each reads timestamps from the user
 * session and config and schedules a notification for future ones. The strategy returns an id for
 * each scheduled notification; these ids are kept in a set that is loaded from PlayerPrefs as a
 * JSON int array at construction and saved after each update. The constructor also wires
 * notification receipt to the tracking controller. It sets CheckingNotifications while a check is
 * pending, and clears it and records the id when a notification arrives.
 */
using System;
using Hero;
using Hero.Models;
using UnityEngine;
using System.Collections.Generic;
using Hero.Tracking;
using HeroLinq;
using Alsanor.LitJSON;

namespace Hero.Notifications
{
	public class NotificationsController : IDisposable
	{
		private const string PLAYER_PREFS_NOTIFICATIONS_ID = "Hero.Notifications.NotificationsController.ID";

		private GameModel gameModel;
		private TrackingController trackingController;

		private INotificationStrategy localNotificationStrategy;
		/// <summary>
		/// Holds the ids returned by the strategy. Being a set, a repeated id is stored once.
		/// </summary>
		private HashSet<int> scheduledNotifications;
		public NotificationsController(GameModel gameModel, TrackingController trackingController)
		{
			this.gameModel = gameModel;
			this.trackingController = trackingController;

			// The strategy is always the Android one here, so the null-guarded block below runs.
			PickLocalNotificationStrategy();

			if(localNotificationStrategy != null)
			{
				localNotificationStrategy.Init();
				localNotificationStrategy.RegisterForNotificationReceived(
					(notifId) => {
									this.OnNotificationReceived(notifId);
								}
				);

				// Runs before the saved ids are loaded. The check does not touch the set.
				this.CheckForNotifications();
			}

			LoadScheduledNotificationsFromPlayerPrefs();
			DebugLog.Info("Initialized NotificationsController");
		}

		public void CheckForNotifications(){
			if(localNotificationStrategy != null)
			{
				localNotificationStrategy.CheckForNotifications();
				// Set after the request is made; OnNotificationReceived sets it back to false.
				this.trackingController.CheckingNotifications = true;
			}
		}

		void OnNotificationReceived(string notifId){
			
            if(this.trackingController != null)
			{
				DebugLog.Info("NotificationForwardedToTracking {0}", notifId);
				this.trackingController.LastNotificationId = notifId;
			} 
			this.trackingController.CheckingNotifications = false;
			DebugLog.Info("OnNotificationReceived {0}", notifId);
		}
		/// <summary>
		/// Only the game model and strategy references are dropped, not the tracking controller.
		/// After this, UpdateAllNotifications and UnscheduleAllNotifications dereference null.
		/// </summary>
		public void Dispose()
		{
			gameModel = null;
			localNotificationStrategy = null;
		}

		void PickLocalNotificationStrategy()
		{
			localNotificationStrategy = new AndroidNotificationStrategy();

		}

		void LoadScheduledNotificationsFromPlayerPrefs()
		{
			// On first run nothing is stored, so the default "[]" yields an empty set.
			var jasonString = PlayerPrefs.GetString(PLAYER_PREFS_NOTIFICATIONS_ID, "[]");
			var notifsId = JsonMapper.ToObject<int[]>(jasonString);
			scheduledNotifications = new HashSet<int>(notifsId);
		}

		void SaveScheduledNotificationsToPlayerPrefs()
		{
			// For example, ids {3, 7} are stored as "[3,7]". PlayerPrefs.Save writes them out
			// immediately rather than at quit.
			var nofisID = JsonMapper.ToJson(scheduledNotifications.ToArray());
			PlayerPrefs.SetString(PLAYER_PREFS_NOTIFICATIONS_ID, nofisID);
			PlayerPrefs.Save();
		}

		void ScheduleLocalNotification(INotificationData notificationData)
		{
			var notifId = localNotificationStrategy.ScheduleLocalNotification(notificationData);
			scheduledNotifications.Add(notifId);
		}
		
		public void UnscheduleAllNotifications()
		{
			// Each tracked id is cancelled one by one, and then a cancel-all covers anything not
			// tracked.
			foreach(var notifId in scheduledNotifications)
			{
				localNotificationStrategy.ClearNotification(notifId);
			}

			localNotificationStrategy.ClearAllNotifications();
			// Only the in-memory set is cleared. The ids saved in PlayerPrefs stay until the next
			// UpdateAllNotifications saves.
			scheduledNotifications.Clear();
		}
		
		public void UpdateAllNotifications()
		{
			// Both guards return before anything is cancelled, so notifications already scheduled
			// stay in place while the session or config is not ready.
			if(!gameModel.IsSessionInitialized)
			{
				return;
			}
			if (!gameModel.Config.IsInitialized) {
				return;
			}

			// Everything is cleared first, so rescheduling the same events does not create
			// duplicates.
			UnscheduleAllNotifications();
			
			try 
			{
				// Any config setting should be checked in the methods
				// No exceptions should make us crash easily by changin the JSON
				ScheduleNotificationForRegimentRecovery();
				// The schedulers run in this order inside one try. An exception stops the ones
				// after it, but notifications already scheduled stay in the set and are still
				// saved below.
				ScheduleNotificationForItemUpgrade();
				ScheduleNotificationForRegimentUpgrade();
				ScheduleNotificationForFreeGatcha();
				ScheduleNotificationForClaimEndOfSeasonReward();
				ScheduleNotificationForNextSeasonStarting();
				ScheduleNotificationForDiscovery();
				ScheduleNotificationForBanditSpawned();
			} 
			catch 
			{
			}

			// Placed after the catch so the set is persisted even when a scheduler threw.
			SaveScheduledNotificationsToPlayerPrefs();
		}
		
		private void ScheduleNotificationForRegimentRecovery()
		{
			if(gameModel == null || !gameModel.IsSessionInitialized)
			{
				return;
			}			
			if(!gameModel.Config.IsInitialized 
				|| gameModel.Config.ConfigFile == null 
				|| gameModel.Config.ConfigFile.gameconfig == null 
				|| gameModel.Config.ConfigFile.gameconfig.notifications == null 
				|| gameModel.Config.ConfigFile.gameconfig.notifications.recoveryCompleted == null)
			{
				return;
			}
			if(gameModel.User.ParsedUserSession.user == null
				|| gameModel.User.ParsedUserSession.user.regiments == null
				|| gameModel.Config.ConfigFile.gameconfig.notifications.recoveryCompleted.enabled == false)
				return;
			
			// One notification fires when the last regiment becomes available. With now at 1000
			// and regiments at 1200 and 1500, it fires at 1500. If every availableAt is at or
			// before 1000, nothing is scheduled.
			var nowUnix = HeroTime.UtcNowUnix;
			var nextAvailability = nowUnix;
			foreach(var regiment in gameModel.User.ParsedUserSession.user.regiments.Values)
			{
				if(regiment.availableAt > nextAvailability) {
					nextAvailability = regiment.availableAt;
				}
			}

			if(nextAvailability > nowUnix)
			{
				var notification = new NotificationData
				{
					Type = "RegimentsRecovered",
					Title = LocalizationManager.GetLocalizedString ("Notification_RegimentsRecovered_Title"),
					Description = LocalizationManager.GetLocalizedString ("Notification_RegimentsRecovered_Description"),
					FireDateUnix = nextAvailability,
				};
				
				ScheduleLocalNotification(notification);
			}

		}

		private void ScheduleNotificationForItemUpgrade()
		{
			if(gameModel.User.ParsedUserSession.user.queues.itemStates == null
				|| gameModel.Config.ConfigFile.gameconfig.notifications.finishItemUpgrade.enabled == false)
				return;
			
			var nowUnix = HeroTime.UtcNowUnix;
			
			// Each item whose availableAt is still in the future gets its own notification, named
			// through the item's localized title.
			foreach(var item in gameModel.User.ParsedUserSession.user.queues.itemStates.Values)
			{
				var availableAt = item.GetAvailableAt();
				if(availableAt <= nowUnix) 
					continue;
				
				var title = LocalizationManager.GetLocalizedString ("Notification_ItemUpgraded_Title");
				var loc_item_id = NamingConventions.Localization.ItemTitle(item.GetItemId());
				var itemName = LocalizationManager.GetLocalizedString(loc_item_id);
				var itemDescriptionUpgraded = LocalizationManager.GetLocalizedStringWithFormat ("Notification_ItemUpgraded_Description", itemName);
				
				var notification = new NotificationData
				{
					Type = "ItemUpgraded",
					Title = title,
					Description = itemDescriptionUpgraded,
					FireDateUnix = availableAt
				};
				
				ScheduleLocalNotification(notification);
				
			}
		}
		private void ScheduleNotificationForRegimentUpgrade()
		{
			if(gameModel.User.ParsedUserSession.user.queues.regimentUpgrades == null
				|| gameModel.Config.ConfigFile.gameconfig.notifications.finishUnitUpgrade.enabled == false)
				return;
			
			var nowUnix = HeroTime.UtcNowUnix;
			
			// Keys are passed to GetRegimentConfig to get the localized regiment name. Upgrades
			// already finished are skipped.
			foreach(var pair in gameModel.User.ParsedUserSession.user.queues.regimentUpgrades)
			{
				if(pair.Value.finishedAt <= nowUnix) 
					continue;
				
				var regimentGroupConfig = gameModel.Config.GetRegimentConfig(pair.Key);

				var regimentName = LocalizationManager.GetLocalizedString(regimentGroupConfig._I18nTitle);
				var title = LocalizationManager.GetLocalizedString ("Notification_RegimentUpgraded_Title");
				var description = LocalizationManager.GetLocalizedStringWithFormat ("Notification_RegimentUpgraded_Description", regimentName);
				
				var notification = new NotificationData
				{
					Type = "RegimentUpgraded",
					Title = title,
					Description = description,
					FireDateUnix = pair.Value.finishedAt
				};
				
				ScheduleLocalNotification(notification);
				
			}
		}
		
		private void ScheduleNotificationForClaimEndOfSeasonReward()
		{
			var title = LocalizationManager.GetLocalizedString ("Notification_Leaderboard_EndOfSeasonReward_Title");
			var description = LocalizationManager.GetLocalizedString ("Notification_Leaderboard_EndOfSeasonReward_Description");

			// For each leaderboard, a reward reminder is scheduled at the current season's end,
			// but only when that season is active and the user's point stock is above zero.
			foreach (var leaderboardConfig in gameModel.Config.ConfigFile.leaderboard.leaderboards)
			{
				var seasonConfig = gameModel.Config.ConfigFile.leaderboard.GetCurrentSeasonForLeaderboard (leaderboardConfig);
				if (seasonConfig == null)
					continue;

				if (seasonConfig.IsSeasonActive ())
				{
					var stock = gameModel.User.ParsedUserSession.user.leaderboard.global.seasons [seasonConfig.id].points.stock;
					var hasClaimableRewards = stock > 0;
					
					if (hasClaimableRewards)
					{
						var notification = new NotificationData
						{
							Type = "Leaderboard_EndOfSeasonReward",
							Title = title,
							Description = description,
							FireDateUnix = seasonConfig.end
						};
						
						ScheduleLocalNotification(notification);
					}
				}
			}

		}
		
		private void ScheduleNotificationForNextSeasonStarting()
		{
			// Runs only after the Invasions feature is unlocked. Each leaderboard with a next
			// season gets a notification at that season's start, and no config enabled flag is
			// consulted.
			if (GameFlowManager._FeaturesUnlockController.IsFeatureUnlocked (FeatureType.Invasions))
			{
				var title = LocalizationManager.GetLocalizedString("Notification_Leaderboard_SeasonStarted_Title");
				var description = LocalizationManager.GetLocalizedString("Notification_Leaderboard_SeasonStarted_Description");
				
				foreach(var leaderboardConfig in gameModel.Config.ConfigFile.leaderboard.leaderboards)
				{
					var seasonConfig = gameModel.Config.ConfigFile.leaderboard.GetNextSeasonForLeaderboard (leaderboardConfig);
					if(seasonConfig != null)
					{
						var notification = new NotificationData
						{
							Type = "Leaderboard_SeasonStarted",
							Title = title,
							Description = description,
							FireDateUnix = seasonConfig.start
						};
						
						ScheduleLocalNotification(notification);
					}
				}

			}
			

		}
		
		private void ScheduleNotificationForFreeGatcha()
		{
			if(gameModel.User.ParsedUserSession.user.transientState.shopItemDetails == null
				|| gameModel.Config.ConfigFile.gameconfig.notifications.freeGatcha.enabled == false)
				return;
			
			var nowUnix = HeroTime.UtcNowUnix;
			
			foreach(var inAppPurchase in gameModel.User.ParsedUserSession.user.transientState.shopItemDetails)
			{
				// Finds the latest future availability with a zero cost. With now at 100, free
				// availabilities from 50 and 300, and a paid one from 500, the notification fires
				// at 300.
				var nextFreeGatcha = nowUnix;
				foreach(var availability in inAppPurchase.Value.availabilities)
				{
					if(availability.cost != null && availability.cost.amount == 0 && availability.from > nextFreeGatcha) {
						nextFreeGatcha = availability.from;
					}
				}
				
				if(nextFreeGatcha > nowUnix)
				{
					
					var gachaName = LocalizationManager.GetLocalizedString(NamingConventions.Localization.ShopItemTitle(inAppPurchase.Key));
					var title = LocalizationManager.GetLocalizedString ("Notification_Shop_Gatcha_Title");
					var description = LocalizationManager.GetLocalizedStringWithFormat("Notification_Shop_Gatcha_Description", gachaName);
					
					var notification = new NotificationData
					{
						Type = "ShopGatcha_" + inAppPurchase.Key,
						Title = title,
						Description = description,
						FireDateUnix = nextFreeGatcha
					};
					
					ScheduleLocalNotification(notification);
					
				}
			}
		}
		
		private void ScheduleNotificationForDiscovery()
		{
			if(gameModel.User.ParsedUserSession.user.queues.provinces == null
				|| gameModel.Config.ConfigFile.gameconfig.notifications.exploreProvince.enabled == false)
				return;
			
			var nowUnix = HeroTime.UtcNowUnix;
			
			// Each province whose exploration ends in the future gets its own notification.
			foreach(var province in gameModel.User.ParsedUserSession.user.queues.provinces.Values)
			{
				var provinceAvailableAt = province.availableAt;
				if(provinceAvailableAt <= nowUnix) 
					continue;
				
				var title = LocalizationManager.GetLocalizedString ("Notification_ProvinceExploration_Title");
				var description = LocalizationManager.GetLocalizedString ("Notification_ProvinceExploration_Description");
				
				var notification = new NotificationData
				{
					Type = "ProvinceExploration",
					Title = title,
					Description = description,
					FireDateUnix = provinceAvailableAt
				};
				
				ScheduleLocalNotification(notification);
				
			}
		}

		private void ScheduleNotificationForBanditSpawned()
		{
			if(gameModel.User.ParsedUserSession.user.futureEvents == null
				|| gameModel.Config.ConfigFile.gameconfig.notifications.banditSpawned.enabled == false)
				return;
			
			var nowUnix = HeroTime.UtcNowUnix;
			
			// Only future events of type "battle" that have details qualify. The localization keys
			// and the type string are built from the event type and battle type.
			foreach(var futureEvent in gameModel.User.ParsedUserSession.user.futureEvents)
			{
				if(futureEvent.spawnAt <= nowUnix) 
					continue;
				if(futureEvent.eventType != "battle")
					continue;
				if(futureEvent.details == null)
					continue;

				var title = LocalizationManager.GetLocalizedString (NamingConventions.Localization.NotificationFutureEventTitle(futureEvent.eventType, futureEvent.details.battleType));
				var description = LocalizationManager.GetLocalizedString (NamingConventions.Localization.NotificationFutureEventDescription(futureEvent.eventType, futureEvent.details.battleType));
				
				var notification = new NotificationData
				{
					Type = "Event_" + futureEvent.eventType + "_" + futureEvent.details.battleType,
					Title = title,
					Description = description,
					FireDateUnix = futureEvent.spawnAt
				};
				
				ScheduleLocalNotification(notification);
				// Returns after the first qualifying event in enumeration order, so at most one
				// event notification is scheduled.
				return;
			}
			
		}

	}
}
