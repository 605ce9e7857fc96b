/*
 * Owns the player's resource stocks in the parsed user session and relays changes to UI
 * presenters. A snapshot of each resource's stock is kept. On model reload, ReplaceDataFromModel
 * diffs the snapshot against the session and sends a key path notification for each resource that
 * changed. GrantResource and DeductResource change the session stock in place and notify under
 * "user.resources.<type>". Those notifications come back through OnValueChanged, which, like the
 * legacy supply event, forwards the new amount to per-type resource presenters and to supply
 * observers unless notifications are paused. CanAfford reports the shortfall and the hard currency
 * needed to cover it.
 */
using Hero.Models;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Hero.Controllers
{
	public class ResourceController : IResourceController, IModelObserver
	{
		UserModel userModel;
		Dictionary<string, ParsedResource> cachedResources;
		ICurrencyConverter currencyConverter;

		private bool _pausedResourceNotifications;

		/// <summary>
		/// Setting this back to false replays the current value of every resource to the observers,
		/// so changes made while paused still reach the UI.
		/// </summary>
		public bool PausedResourceNotifications { 
			get {
				return _pausedResourceNotifications;} 
			set { 
				_pausedResourceNotifications = value;
				if(!value) {
					NotifyAllChanged();
				}
			} 
		}

		Dictionary<string, List<HeroUI.Presenter.Objects.IUserResourcePresenter>> _resourceChangeObservers;

		List<HeroUI.Presenter.Observers.ISupplyChangeObserver> _supplyChangedObservers;

		public ResourceController(GameModel gameModel, SupplyController legacySupplyController, ICurrencyConverter currencyConverter)
		{
			userModel = gameModel.User;
			userModel.RegisterObserver(this);

			this.currencyConverter = currencyConverter;

			// At construction cachedResources is still null, so this call only takes the first
			// snapshot and sends no notifications. That also means it never touches the observer
			// collections, which are created on the next lines.
			ReplaceDataFromModel();

			_supplyChangedObservers = new List<HeroUI.Presenter.Observers.ISupplyChangeObserver>();
			_resourceChangeObservers = new Dictionary<string, List<HeroUI.Presenter.Objects.IUserResourcePresenter>>();

			legacySupplyController._OnSupplyChange += OnSupplyChanged;

			gameModel.User.RegisterObserverForKeyPath(this, "user.resources.gold");
			gameModel.User.RegisterObserverForKeyPath(this, "user.resources.hardCurrency");
		}

		public void Dispose()
		{
			userModel.UnRegisterObserver(this);
		}

		private List<string> compareResources(Dictionary<string, ParsedResource> oldRes, Dictionary<string, ParsedResource> newRes)
		{
			List<string> changedResources = new List<string>();
			// The union gives each key once. A key is reported if its stock differs or it exists
			// on only one side: old {gold:5} and new {gold:5, stamina:3} yield [stamina].
			var allKeys = oldRes.Keys.Union(newRes.Keys, System.StringComparer.CurrentCulture);

			foreach (var key in allKeys)
			{
				//compare amount for both
				if (oldRes.ContainsKey(key))
				{
					ParsedResource oldResource = oldRes[key];

					if (newRes.ContainsKey(key))
					{
						ParsedResource newResource = newRes[key];

						if (oldResource.stock != newResource.stock)
						{
							changedResources.Add(key);
						}
					}
					else
					{
						//key not found in new resources, report as changed.
						changedResources.Add(key);
					}
				}
				else
				{
					//key not found in old resources, probably new (ex: first time we spent stamina), report as changed.
					changedResources.Add(key);
				}
			}

			return changedResources;
		}

		private Dictionary<string, ParsedResource> copyResources(Dictionary<string, ParsedResource> res)
		{
			Dictionary<string, ParsedResource> result = new Dictionary<string, ParsedResource>();

			// Only stock is copied, into new ParsedResource objects, so later in-place edits of
			// session resources do not alter the snapshot used for the next diff.
			foreach (var pair in res)
			{
				ParsedResource newResource = new ParsedResource();
				newResource.stock = res[pair.Key].stock;
				result[pair.Key] = newResource;
			}

			return result;


		}

		private void ReplaceDataFromModel ()
		{
			if (userModel != null && userModel.IsInitialized && userModel.ParsedUserSession.user.resources != null)
			{
				//compare new resources with old.
				List<string> resourcesWithKeyPathChanges = null;

				if (cachedResources != null)
				{
					resourcesWithKeyPathChanges = compareResources(cachedResources, userModel.ParsedUserSession.user.resources);
				}
					
				cachedResources = copyResources(userModel.ParsedUserSession.user.resources);
				

				//trigger observers directly before the keypaths are updated
				if (resourcesWithKeyPathChanges != null && resourcesWithKeyPathChanges.Count > 0)
				{
					foreach (var resourceChangedKeyPath in resourcesWithKeyPathChanges) {
						DebugLog.Info ("Resource Changed: {0}", resourceChangedKeyPath);

						ParsedResource res = GetUserResource (resourceChangedKeyPath);
						userModel.NotifyValueChanged ("user.resources."+resourceChangedKeyPath, res);
					}

					//also notify the general "user.resources" keypath!
					userModel.NotifyValueChanged ("user.resources", userModel.ParsedUserSession.user.resources);
				}
			}
		}

		public void GrantResource(ParsedShopConfigCost cost)
		{
			ParsedResource res = GetUserResource(cost.resource);
			// GetUserResource creates a missing resource at stock 0, so granting an unknown type
			// adds it to the session.
			res.stock += cost.amount;

			userModel.NotifyValueChanged("user.resources." + cost.resource, res);
		}

		public void DeductResource(ParsedShopConfigCost cost)
		{
			ParsedResource res = GetUserResource(cost.resource);
			// With stock 30 and a cost of 50, stock becomes 0 and diff is 20. If the cost is
			// substitutable, the converter prices those 20 units in hardCurrency, and that amount
			// is deducted in turn.
			int diff = cost.amount - res.stock;
			res.stock = System.Math.Max(0, res.stock - cost.amount);

			if (diff > 0 && cost.substitutable)
			{
				int premCost = currencyConverter.CalculateInstaBuyCost(cost.resource, diff);
				ParsedShopConfigCost newCost = new ParsedShopConfigCost();
				// The substitute cost is marked not substitutable, so the recursion stops after
				// one hardCurrency deduction.
				newCost.substitutable = false;
				newCost.amount = premCost;
				newCost.resource = "hardCurrency";
				DeductResource(newCost);
			}

			userModel.NotifyValueChanged ("user.resources." + cost.resource, res);
		}


		public void OnModelReloaded(IModel model)
		{
			ReplaceDataFromModel();
		}

		public void OnValueChanged (string keyPath, object Value)
		{

			if (keyPath.StartsWith ("user.resources.")) {
				// Removes the prefix, so "user.resources.gold" gives type "gold". Values that are
				// not ParsedResource are ignored.
				string type = keyPath.Remove (0, "user.resources.".Count ());
				if (Value is ParsedResource) {
					OnSupplyChanged (type, (Value as ParsedResource).stock);
				}
			}
		}


		public void RegisterResourceChange(HeroUI.Presenter.Objects.IUserResourcePresenter userResource)
		{
			if (!_resourceChangeObservers.ContainsKey(userResource.Type))
			{
				_resourceChangeObservers.Add(userResource.Type, new List<HeroUI.Presenter.Objects.IUserResourcePresenter>());
			}

			// Presenters are grouped by Type. A second registration of the same presenter is not
			// filtered and leads to duplicate callbacks.
			_resourceChangeObservers[userResource.Type].Add(userResource);
		}

		public void UnregisterResourceChange(HeroUI.Presenter.Objects.IUserResourcePresenter userResource)
		{
			if (_resourceChangeObservers.ContainsKey(userResource.Type))
			{
				_resourceChangeObservers[userResource.Type].Remove(userResource);
			}
		}

		public void UnregisterAll()
		{
			_resourceChangeObservers.Clear();
			_supplyChangedObservers.Clear();
		}

		public void RegisterSupplyChange (HeroUI.Presenter.Observers.ISupplyChangeObserver observer)
		{
			// Unlike resource presenters, supply observers are kept unique.
			if (!_supplyChangedObservers.Contains (observer)) {
				_supplyChangedObservers.Add (observer);
			}
		}

		public void UnregisterSupplyChange (HeroUI.Presenter.Observers.ISupplyChangeObserver observer)
		{
			if (_supplyChangedObservers.Contains (observer)) {
				_supplyChangedObservers.Remove (observer);
			}
		}

		void NotifyResourceObservers (string type, int amount)
		{
			if (!PausedResourceNotifications) {
				List<HeroUI.Presenter.Objects.IUserResourcePresenter> observers = null;
				if (_resourceChangeObservers.TryGetValue (type, out observers) && observers != null) {

					// Iterating over a copy lets an observer unregister itself during its callback
					// without breaking the loop.
					foreach (var observer in new List<HeroUI.Presenter.Objects.IUserResourcePresenter> (observers)) {
						if (observer != null) {
							observer.ResourceChanged (amount);
						}
					}
				}
			}
		}

		void NotifySupplyObservers (int amount)
		{
			if (!PausedResourceNotifications) {
				foreach (var observer in new List<HeroUI.Presenter.Observers.ISupplyChangeObserver>(_supplyChangedObservers)) {
					observer.OnSupplyChanged (amount);
				}
			}
		}

		void OnSupplyChanged (string type, int amount)
		{
			NotifyResourceObservers (type, amount);
			// Every resource change also reaches all supply observers, with that resource's
			// amount.
			NotifySupplyObservers (amount);
		}

		/// <summary>
		/// The grant trigger ignores PausedResourceNotifications and does not skip null entries.
		/// </summary>
		public void TriggerResourceGranted (string type, Vector3? origin)
		{
			List<HeroUI.Presenter.Objects.IUserResourcePresenter> observers = null;
			if (_resourceChangeObservers.TryGetValue (type, out observers)) {
				foreach (var observer in new List<HeroUI.Presenter.Objects.IUserResourcePresenter>(observers)) {
					observer.ResourceGranted (origin);
				}
			}
		}

		void NotifyAllChanged ()
		{
			// Supply observers get 0 here instead of an actual stock value.
			NotifySupplyObservers (0);

			foreach (KeyValuePair<string, ParsedResource> res in userModel.ParsedUserSession.user.resources) {
				NotifyResourceObservers (res.Key, res.Value.stock);
			}
		}

		/// <summary>
		/// A missing resource is created with stock 0 and written into the session dictionary, so
		/// this lookup never returns null.
		/// </summary>
		ParsedResource GetUserResource (string type)
		{
			ParsedResource res = null;
			userModel.ParsedUserSession.user.resources.TryGetValue (type, out res);
			if (res == null) {
				res = new ParsedResource ();
				res.stock = 0;
				userModel.ParsedUserSession.user.resources [type] = res;
			}
			return res;
		}

		/// <summary>
		/// For a cost of 50 gold with 30 in stock, missing.amount is 20. With substitution allowed
		/// and a substitutable cost, hcNecessary becomes the converter's price for 20 gold, and the
		/// result is true only if hardCurrency stock covers it. A hardCurrency cost starts
		/// hcNecessary at its own amount.
		/// </summary>
		public bool CanAfford(ParsedShopConfigCost cost, bool withSubstitution, out ParsedShopConfigCost missing, out int hcNecessary)
		{
			missing = new ParsedShopConfigCost();
			missing.resource = cost.resource;

			hcNecessary = 0;
			if (cost.resource == "hardCurrency")
			{
				hcNecessary += cost.amount;
			}

			ParsedResource res = GetUserResource(cost.resource);
			missing.amount = System.Math.Max(0, cost.amount - res.stock);

			if (missing.amount > 0)
			{
				if (cost.substitutable && withSubstitution)
				{
					hcNecessary += currencyConverter.CalculateInstaBuyCost(cost.resource, missing.amount);

					ParsedResource premRes = GetUserResource("hardCurrency");
					if (premRes.stock >= hcNecessary)
					{
						return true;
					}
				}
				return false;
			}

			return true;
		}
	}
}
