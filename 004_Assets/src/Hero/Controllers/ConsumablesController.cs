/*
 * Gives access to consumables by pairing config entries with the user's inventory entries in
 * ConsumablePresenter objects, and applies a consumable to a regiment over the network. After the
 * server answers, the returned diff is applied to the parsed user state and the model announces a
 * reload. The safe controllers are then reloaded through CommandsFactory, and a rank-up event is
 * tracked if the consumable levelled the regiment up. The controller observes the user model from
 * construction until Dispose.
 */
using System.Collections.Generic;
using Hero.Models;
using HeroUI.Presenter.Objects;
using HeroUI.Presenter;
using System.Linq;
using System;
using Alsanor.Foundation.Json;
using Hero.Network;
using Hero.Tracking;

using HeroLinq;


namespace Hero.Controllers
{
	public class ConsumablesController : IModelObserver
	{
		UserModel userModel;
		ConfigModel configModel;
		GameModel gameModel;
		Hero.Network.NetworkController networkController;
		TrackingController _trackingController;
		

		public ConsumablesController (UserModel userModel, ConfigModel configModel, GameModel gameModel, Hero.Network.NetworkController networkController, TrackingController trackingController)
		{
			this.userModel = userModel;
			this.configModel = configModel;
			this.gameModel = gameModel;
			this.networkController = networkController;
			this.userModel.RegisterObserver(this);
			_trackingController = trackingController;
		}

		public void Dispose()
		{
			// Unregisters before dropping the references; after Dispose every dependency field is
			// null.
			userModel.UnRegisterObserver(this);

			userModel = null;
			configModel = null;
			gameModel = null;
			networkController = null;
			_trackingController = null;
		}

		public void OnModelReloaded(IModel model)
		{
			LoadFromModel();
		}

		public void OnValueChanged(string keyPath, object Value)
		{

		}

		public void LoadFromModel()
		{
			if (!userModel.IsInitialized || userModel.ParsedUserSession.user.queues == null || userModel.ParsedUserSession.user.queues.regimentUpgrades == null)
				return;
		}

		public void ApplyConsumable(IRegimentPresenter regiment, string consumableId, System.Action onSuccess){
			string identity = IdentityPreferences.GetIdentity("userId");
			ApplyConsumable applyConsumable = new ApplyConsumable(identity, regiment.Id, consumableId);

			// The presenter and inventory entry are looked up before the request is sent, and the
			// entry's amount is lowered by one right away, ahead of the server reply.
			IConsumablePresenter consumable = GetConsumable(consumableId);
			ParsedConsumableInventory consumableStateBefore = FindConsumableInUserState (consumableId);
			-- consumableStateBefore.amount;

			double startTime = HeroTime.UtcNowUnixFractionalSeconds;

			networkController.PopupSender.Send<ParsedUserStateDiff>(applyConsumable,
			(ParsedUserStateDiff userState) => {
				// The diff is applied before the reload notice and the controller reload, so both
				// see the updated state. CommandsFactory must already be constructed by this
				// point.
				userState.applyToUserState(userModel.ParsedUserSession.user, gameModel);
				gameModel.User.NotifyModelReloaded();

				Commands.CommandsFactory.ReloadSafeControllersCommand().Execute();

				#region Analytics
				TrackLevelUpIfNecessary(regiment, consumable);

				#endregion

				// onSuccess is optional and runs last, after tracking.
				if (onSuccess != null){
					onSuccess();
				}
			});


		}
		
		public void TrackLevelUpIfNecessary(IRegimentPresenter regiment, IConsumablePresenter consumable)
		{
			// The regiment counts as levelled up if any progress entry reports IsLevelUP;
			// otherwise nothing is tracked.
			var progressList = consumable.QueryConsumeWith(regiment);
			bool leveledUp = false;
			for(int i=0; i< HeroLinq.Enumerable.Count(progressList) ; i++){
				var progress = HeroLinq.Enumerable.ElementAt(progressList, i);
				if(progress.IsLevelUP)
				{
					leveledUp = true;
					break;
				}
			}

			if(leveledUp == false)
				return;
		
			int levelXP = regiment.CurrentXP;

			// The reported XP gain is the last progress entry's XpAfter minus the regiment's
			// CurrentXP; for example, 300 after and 120 current reports 180.
			int xpAfterLevelUp = HeroLinq.Enumerable.Last(progressList).XpAfter;

			int upgradeXP = xpAfterLevelUp - levelXP;

			var rankupcall = _trackingController.createRankUpCall(regiment.Id, upgradeXP, RankUpXPSource.potion);
			rankupcall.send();
		}


		public bool HasConsumable(){
			bool hasConsumable = false;
			List<ParsedConsumableInventory> consumables = userModel.ParsedUserSession.user.inventory.consumables;
			for(int i=0; i< consumables.Count; i++){
				// True as soon as one non-null inventory entry has an amount above zero; an empty
				// list gives false.
				if(consumables[i] != null && consumables[i].amount > 0){
					hasConsumable = true;
					break;
				}
			}

			return hasConsumable;

		}

		public List<IConsumablePresenter> GetConsumables(){

			List<IConsumablePresenter> consumablePresenters = new List<IConsumablePresenter> ();

			foreach(var consumableConfig in configModel.ConfigFile.consumables)
			{
				if(consumableConfig != null){
				// The inventory entry is whatever List.Find returns, which is the default when the
				// user holds none of this consumable, so a presenter exists for every non-null
				// config entry.
				var consumableInventory = FindConsumableInUserState(consumableConfig.id);

				consumablePresenters.Add(new ConsumablePresenter(consumableInventory, consumableConfig));
				}
			}

			return consumablePresenters;
		}

		public IConsumablePresenter GetConsumable(string consumableId)
		{
			var consumableConfig = FindConsumableInConfig(consumableId);
			var consumableInventory = FindConsumableInUserState(consumableId);
			
			return new ConsumablePresenter(consumableInventory, consumableConfig);
		}

		public IConsumablePresenter GetConsumable(string consumableId,  int amount)
		{
			var consumableConfig = FindConsumableInConfig(consumableId);

			// Builds a separate inventory entry with the given amount instead of reading the
			// user's inventory, which is left untouched.
			ParsedConsumableInventory consumableInventory =  new ParsedConsumableInventory { amount = amount, id = consumableId };
			
			return new ConsumablePresenter(consumableInventory, consumableConfig);
		}

		ParsedConsumableConfig FindConsumableInConfig(string consumableId)
		{
			// Array.Find returns the default when no config entry has this id.
			return Array.Find(configModel.ConfigFile.consumables, (consumable)=> consumable.id == consumableId);
		}
		
		ParsedConsumableInventory FindConsumableInUserState(string consumableId)
		{
			return userModel.ParsedUserSession.user.inventory.consumables.Find((consumable) => consumable.id == consumableId);
		}
		
	}
}
