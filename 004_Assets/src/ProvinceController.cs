/*
 * Tracks map provinces and their unlocking. LoadProvincesFromConfig builds the Province table and
 * LoadFromUserState fills the unlocked and next lists; the unlock methods index both directly, so
 * both must run first. UnlockProvince moves a next province into a timed UpgradeQueue, pays its
 * cost from supply (hard currency covers any shortfall) and sends the request to the server. The
 * queue's completion event clears the unlocking flag, and DiscoverProvince removes the entry,
 * sends the finish request and applies the returned world, invasions and rewards. Observers follow
 * each stage through four Action<string> callbacks.
 */
using System;
using System.Collections.Generic;
using Hero;
using Hero.Models;
using Hero.Network;
using Hero.Tracking;
using HeroUI.Presenter;


public class ProvinceController
{
	/// <summary>
	/// Keyed by province id; null before LoadProvincesFromConfig and after Destroy.
	/// </summary>
	private Dictionary<string, Province> _provinces;
	/// <summary>
	/// Replaced with new lists by LoadFromUserState; null before that call.
	/// </summary>
	private List<string> _unlockedProvinces;
	private List<string> _nextProvinces;
	private SupplyController _supplyController;
	private InstantCurrencyController _instantCurrencyController;
	private InvasionsController _invasionsController;
    private WorldMapController _worldMapController;
	private IRewardActionExecutor rewardActionPresenter;

	private Action<string> _onProvinceUnlockRunning;
	private Action<string> _onProvinceUnlockFinished;
	private Action<string> _onProvinceDiscovered;
	private Action<string> _onProvinceUnlockStart;

	/// <summary>
	/// Provinces whose unlock timer is running, keyed by province id; its completion event calls
	/// OnProvinceUnlockFinished.
	/// </summary>
	private UpgradeQueue<ProvinceQueue> _runningQueue = new UpgradeQueue<ProvinceQueue>("province"); 

	/// <summary>
	/// Id of the province whose finish request is in flight, or empty when there is none; while
	/// set, it blocks DiscoverProvince and makes IsProvinceBusy true for that id.
	/// </summary>
	private string _discoveringProvinceId = string.Empty;
	private GameModel gameModel;

	/// <summary>
	/// Subscribes to the queue's completion event here; Destroy removes the subscription before
	/// destroying the queue.
	/// </summary>
	public ProvinceController (SupplyController supplyController, TimerController timerController, InstantCurrencyController instantCurrencyController, Server server, InvasionsController invasionsController, WorldMapController worldMapController, IRewardActionExecutor rewardActionPresenter, GameModel gameModel)
	{
        _worldMapController = worldMapController;
		_supplyController = supplyController;
		_invasionsController = invasionsController;
		_runningQueue.Init(timerController);
		_runningQueue._OnQueuedItemCompleted += OnProvinceUnlockFinished;
		this.rewardActionPresenter = rewardActionPresenter;
		_instantCurrencyController = instantCurrencyController;
		this.gameModel = gameModel;
	}

	public Action<string> _OnProvinceUnlockStart {
		get {
			return _onProvinceUnlockStart;
		}
		set {
			_onProvinceUnlockStart = value;
		}
	}

	public Action<string> _OnProvinceUnlockRunning
	{
		get
		{
			return _onProvinceUnlockRunning;
		}
		set
		{
			_onProvinceUnlockRunning = value;
		}
	}

	public Action<string> _OnProvinceUnlockFinished
	{
		get
		{
			return _onProvinceUnlockFinished;
		}
		set
		{
			_onProvinceUnlockFinished = value;
		}
	}

	public Action<string> _OnProvinceDiscovered
	{
		get
		{
			return _onProvinceDiscovered;
		}
		set
		{
			_onProvinceDiscovered = value;
		}
	}


	public List<string> _UnlockedProvinces
	{
		get
		{
			return _unlockedProvinces;
		}
	}

	public List<string> _NextProvinces
	{
		get
		{
			return _nextProvinces;
		}
	}


	/// <summary>
	/// After this call the controller can't be used again, because _provinces and _runningQueue are
	/// null.
	/// </summary>
	public void Destroy ()
	{
		if (_provinces != null)
		{
			_provinces.Clear();
		}
		_provinces = null;

		if ( _unlockedProvinces !=null)
		{
			_unlockedProvinces.Clear();
		}
		_unlockedProvinces = null;

		if (_nextProvinces !=null)
		{
			_nextProvinces.Clear();
		}
		_nextProvinces = null;

		_supplyController = null;
		_instantCurrencyController = null;
		_invasionsController = null;
		_runningQueue._OnQueuedItemCompleted -= OnProvinceUnlockFinished;

		_runningQueue.Destroy();
		_runningQueue = null;
	}

	public bool IsProvinceBusy(string id)
	{
		if (_discoveringProvinceId.Equals(id))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Reuses an existing dictionary, but then also clears the unlocked and next lists, so user
	/// state has to be loaded again after a reload. For a duplicated id the first entry wins and
	/// later ones are only logged. Shires are fetched from the world map controller at this point.
	/// </summary>
	public void LoadProvincesFromConfig ( ParsedProvinceData[] data )
	{
		if (_provinces != null)
		{
			_provinces.Clear();
			if (_unlockedProvinces != null)
			{
				_unlockedProvinces.Clear();
			}
			if (_nextProvinces != null)
			{
				_nextProvinces.Clear();
			}
		}
		else
		{
			_provinces = new Dictionary<string, Province>(data.Length);
		}

		foreach ( ParsedProvinceData config in data )
		{
			if ( !_provinces.ContainsKey(config.id) )
			{
				// Any type string other than PVP, including null, becomes PVE.
				ProvinceType type = config.provinceType == "PVP" ? ProvinceType.PVP : ProvinceType.PVE /*default is PVE*/;

                IEnumerable<Shire> shiresInProvince = _worldMapController.GetShiresInProvince(config.id);

				Province province = new Province(config.id, config.continentId, type, config.unlockTime, config.cost, shiresInProvince);
				_provinces.Add(config.id, province);
			}
			else
			{
				DebugLog.Warning("ProvinceController - duplicated config for province {0}", config.id);
			}
		}
	}

	/// <summary>
	/// Throws KeyNotFoundException for an unknown id. Any running unlock blocks a new one,
	/// whichever province it belongs to; otherwise the result depends on affording the cost in the
	/// province's resource.
	/// </summary>
	public bool CanUnlockProvince ( string id )
	{
		Province province = _provinces[id];

		bool provinceIsUnlocking = _runningQueue.HasItems();
		bool haveResources = _supplyController.CanAfford(province.Cost.resource, province.Cost.amount);

		return provinceIsUnlocking == true ? false : haveResources;
	}

	/// <summary>
	/// The same cost check, without the running-unlock condition.
	/// </summary>
	public bool CanAffordUnlockProvince ( string id )
	{
		Province province = _provinces[id];

		bool haveResources = _supplyController.CanAfford(province.Cost.resource, province.Cost.amount);

		return haveResources;
	}

	/// <summary>
	/// Rebuilds the queue from saved state: it clears the queue, then re-adds each entry, marks its
	/// province unlocking and fires the running callback; every saved id must exist in _provinces.
	/// </summary>
	public void ContinueProvinceUnlockFromUserState (Dictionary<string, ParsedProvinceQueue> parsedProvinceQueues)
	{
		_runningQueue.Clear();

		foreach (var config in parsedProvinceQueues)
		{
			ProvinceQueue provinceQueue = new ProvinceQueue();
			provinceQueue.LoadFromConfig(config.Value);
			ContinueProvinceUnlock(provinceQueue);
		}
	}

	public bool IsUnlockingProvinces()
	{
		return _runningQueue.HasItems();
	}

	private ProvinceQueue GetProvinceQueue(string provinceId)
	{
		if (_runningQueue.Contains(provinceId))
		{
			return _runningQueue.GetItem(provinceId);
		}
		return null;
	}

	/// <summary>
	/// Seconds until the entry's _AvailableAt; for example, 1000 with now at 940 gives 60. The
	/// result is negative once overdue and 0 when the province isn't queued.
	/// </summary>
	public int GetRemainingUnlockingTime(string provinceId)
	{
		ProvinceQueue provinceQueue = GetProvinceQueue(provinceId);
		if (provinceQueue != null)
		{
			int remainingTime = provinceQueue._AvailableAt - TimerController.ConvertToUnixTimestamp(HeroTime.UtcNow);
			return remainingTime;
		}

		return 0;
	}

	/// <summary>
	/// Shared by new and restored unlocks: queues the entry, sets the flag and notifies running
	/// observers.
	/// </summary>
	private void ContinueProvinceUnlock ( ProvinceQueue provinceQueue )
	{
		_runningQueue.Add(provinceQueue._Id, provinceQueue);
		_provinces[provinceQueue._Id]._IsUnlocking = true;

		if (_onProvinceUnlockRunning != null)
		{
			_onProvinceUnlockRunning(provinceQueue._Id);
		}
	}

	/// <summary>
	/// Only entries still in the queue are finished here; the entry itself is removed by
	/// DiscoverProvince.
	/// </summary>
	private void OnProvinceUnlockFinished (string provinceId)
	{
		if (_runningQueue.HasItem(provinceId))
		{
			if (_onProvinceUnlockFinished != null)
			{
				_onProvinceUnlockFinished(provinceId);
			}

			DebugLog.Info("Finished the unlocking of province {0}", provinceId);
			_provinces[provinceId]._IsUnlocking = false;

		}
		else
		{
			DebugLog.Warning("Couldn't finish the province unlock of ID {0}", provinceId);
		}
	}

	/// <summary>
	/// PvP provinces look up the player name first, and the unlock runs only in the first callback;
	/// if the second callback runs, nothing happens and the province is not queued.
	/// </summary>
	public void UnlockProvince ( string id )
	{
		var province = _provinces[id];
		if (province._Type == ProvinceType.PVP)
		{
			_invasionsController.GetPlayerName( playerName =>
			{
				UnlockProvinceInternal(id);
			},
			() =>
			{
			});
		}
		else
		{
			UnlockProvinceInternal(id);
		}
	}

	/// <summary>
	/// Does nothing unless the id is in _nextProvinces; the id is removed before payment, so a
	/// repeated call can't charge twice.
	/// </summary>
	private void UnlockProvinceInternal ( string id )
	{

		if ( _nextProvinces.Contains(id) )
		{ 
			ProvinceQueue provinceQueue = new ProvinceQueue();

			int unlockTime = GetUnlockTimeOfProvince(id);
			// Expiry is now plus the configured unlock time; for example, now 1000 with an unlock
			// time of 300 gives 1300.
			int expirationTime = TimerController.ConvertToUnixTimestamp(HeroTime.UtcNow) + unlockTime;
			provinceQueue.Load(id, expirationTime);

			// remove from list of next provinces
			_nextProvinces.Remove(id);

			// put into list of active queue
			ContinueProvinceUnlock(provinceQueue);


			if ( _onProvinceUnlockStart != null )
			{ 
				_onProvinceUnlockStart(provinceQueue._Id);
			}

			#region Tracking
			Province province = _provinces[id];

			var trackingController = GameFlowManager._TrackingController;
			TrackPurchaseData trackData = trackingController.createPurchaseCall();
								trackData.Item = "explore";
								trackData.Card = id;
								trackData.Timer = unlockTime;

			// If current supply covers the cost, the cost is deducted directly. Otherwise hard
			// currency pays for the shortfall and the resource is set to 0; for example, a cost of
			// 500 with 300 on hand charges the insta-buy price of 200 units.
			int currentSupply = _supplyController.GetAmountOfSupply(province.Cost.resource);
			if ( province.Cost.amount <= currentSupply )
			{ 
				_supplyController.DeductFromSupply(province.Cost.resource, province.Cost.amount);
				trackData.Gold = province.Cost.amount;
				
			}
			else
			{ 
				// Must run before SetSupply below, because it reads the current amount to size the
				// shortfall.
				int hcCost = CalculateHardCurrencyForMissingResources(id);
				
				trackData.Diamond = hcCost;
				trackData.Gold = currentSupply;
				_supplyController.DeductFromSupply(_supplyController.GetHCType(), hcCost);
				_supplyController.SetSupply(province.Cost.resource, 0);
			}
			#endregion
			
			var identity = IdentityPreferences.GetIdentity("userId", null);
			var unlockProvickenRequest = new UnlockProvince(identity, id);

			// Queue, lists and supply are already changed locally before the request; tracking is
			// sent in the response callback.
			GameFlowManager._NetworkPopupSender.SendWithDiff(unlockProvickenRequest,gameModel, () =>
			{
				DebugLog.Info("Recevied Server Response for UnlockProvince");
                trackData.send();
			});
		}
	}

	/// <summary>
	/// Charges hard currency for the remaining time and stops and finishes the queue entry. In the
	/// response it clears the flag and calls DiscoverProvince with a spinner timeout of 0.
	/// </summary>
	public void InstantFinishUnlock ( string id )
	{
		if ( CanInstantFinish(id) )
		{ 
			_runningQueue.Stop(id);

			#region Tracking
			var trackingController = GameFlowManager._TrackingController;
			TrackPurchaseData trackData = trackingController.createPurchaseCall();
			trackData.Item = "finish_explore";
			trackData.Card = id;

			int remainingTime = 0;
			int cost = CalculateCostForInstantFinish(id, out remainingTime);

			_supplyController.DeductFromSupply(_supplyController.GetHCType(), cost);

			trackData.Diamond = cost;
			trackData.Timer = remainingTime;

			#endregion

			ProvinceQueue queue = _runningQueue.GetItem(id);
			queue.Finish();

			var identity = IdentityPreferences.GetIdentity("userId", null);
			var instantFinishRequest = new InstantFinishProvince(identity, id);

			GameFlowManager._NetworkPopupSender.SendWithDiff(instantFinishRequest, gameModel, () =>
			{
				_provinces[id]._IsUnlocking = false;
				OnInstantFinishProviceUnlockServerResponse(gameModel.User.ParsedUserSession.user);
				DiscoverProvince(id, 0);
                trackData.send();
			});
		}
	}



	/// <summary>
	/// Insta-buy price for the gap between cost and current supply; for example, a cost of 500 with
	/// 300 held prices 200 units. If supply already covers the cost, the gap is zero or negative.
	/// </summary>
	public int CalculateHardCurrencyForMissingResources ( string provinceId )
	{
		Province province = _provinces[provinceId];
		
		int missingResources = province.Cost.amount - _supplyController.GetAmountOfSupply(province.Cost.resource); 
		
		int insta = _instantCurrencyController.CalculateInstaBuyCost(province.Cost.resource, missingResources);
		
		return insta;
	}

	public int CalculateCostForInstantFinish(string id)
	{
		int remainingTime = 0;
		return CalculateCostForInstantFinish(id, out remainingTime);
	}

	/// <summary>
	/// Expects the id to be queued; CanInstantFinish checks this before calling it.
	/// </summary>
	public int CalculateCostForInstantFinish(string id, out int remainingTime)
	{
		ProvinceQueue queue = _runningQueue.GetItem(id);
		
		int instaFinishCost = 0;
		remainingTime = queue._AvailableAt - TimerController.ConvertToUnixTimestamp(HeroTime.UtcNow);
		
		instaFinishCost = _instantCurrencyController.CalculateInstaFinishCost(InstantFinishType.ProvinceUnlock, remainingTime);
		
		return instaFinishCost;
	}
	
	public bool CanInstantFinish(string id)
	{
		bool upgradeQueued = _runningQueue.HasItem(id);
		// The && short-circuits, so the cost is computed only for a queued province.
		return upgradeQueued && CalculateCostForInstantFinish(id) <= _supplyController.GetAmountOfHC();
	}
	
	/// <summary>
	/// Returns the first queued id, or empty when nothing is queued.
	/// </summary>
	public string GetProvinceUnlocking ()
	{
		if  (_runningQueue.HasItems())
		{
			foreach(ProvinceQueue queue in _runningQueue.GetItems())
			{
				return queue._Id;
			}
		}
		return string.Empty;
	}

	/// <summary>
	/// Only one finish request runs at a time; while another id is in flight the call is ignored.
	/// The default spinner timeout of 50 is passed to SendWithDiff, and instant finish passes 0.
	/// </summary>
	public void DiscoverProvince ( string id, int spinnerTimeout = 50 )
	{
		if (string.IsNullOrEmpty(_discoveringProvinceId))
		{
			_runningQueue.Remove(id);
			_discoveringProvinceId = id;

			var identity = IdentityPreferences.GetIdentity("userId", null);
			var finishUnlockRequest = new FinishProvinceUnlock(identity, id);

			GameFlowManager._NetworkPopupSender.SendWithDiff(finishUnlockRequest, gameModel, () =>
			{
				DebugLog.Info("Recevied Server Response for FinishProvinceUnlock");
				OnDiscoverProvinceServerResponse(gameModel.User.ParsedUserSession.user, id);
			}, spinnerTimeout);
		}
	}

	/// <summary>
	/// Reloads invasions and world state from the response, redeems any reward keyed by this
	/// province id, notifies observers and may start the discovery tutorial. Resetting
	/// _discoveringProvinceId comes last, which lets the next DiscoverProvince run.
	/// </summary>
	private void OnDiscoverProvinceServerResponse (ParsedUserState response, string discoveredProvinceId)
	{
		DebugLog.Info("Province succesfully discovered");

		GameFlowManager._InvasionsController.LoadInvasions(response.invasions);
        GameFlowManager._WorldMapController.LoadFromUserState( response.world, response.transientState.bosses );

		if (response.redeemables != null && response.redeemables.ContainsKey(discoveredProvinceId))
		{
			RewardToken rewardToken = new RewardToken();
			rewardToken.LoadTokenFromConfig(string.Empty, response.redeemables[discoveredProvinceId], rewardActionPresenter);
			rewardToken.RedeemRewards();
		}

		if (_onProvinceDiscovered != null)
		{
			// Still holds this province's id here, because it is reset only at the end of this
			// method.
			_onProvinceDiscovered(_discoveringProvinceId);
		}

		GameFlowManager._TutorialController.TryStartingTutorial(Tutorial.TutorialEntryPoint.ProvinceDiscovered, string.Empty);

		_discoveringProvinceId = string.Empty;
	}

	private void OnInstantFinishProviceUnlockServerResponse (ParsedUserState state)
	{
		DebugLog.Info("Province instant finished");
	}

	/// <summary>
	/// Creates fresh lists instead of clearing the old ones, so lists returned earlier by
	/// _UnlockedProvinces or _NextProvinces keep their previous contents.
	/// </summary>
	public void LoadFromUserState ( ParsedWorldConfig worldData )
	{
		_unlockedProvinces = new List<string>();
		_nextProvinces = new List<string>();

		foreach (var province in worldData.provinces)
		{
			_unlockedProvinces.Add(province);
		}

		foreach (var province in worldData.nextProvinces)
		{
			_nextProvinces.Add(province);
		}
	}

	public bool IsProvinceUnlocking(string provinceId)
	{
		return _runningQueue.Contains(provinceId);
	}

	/// <summary>
	/// An unknown id logs an error and returns 0 instead of throwing.
	/// </summary>
	public int GetUnlockTimeOfProvince ( string id )
	{
		if (!_provinces.ContainsKey(id))
		{
			DebugLog.Error("ProvinceController - Requesting unlock time of unknown province {0}", id);
			return 0;
		}

		return _provinces[id]._UnlockTime;
	}

	/// <summary>
	/// Returns null after logging for an unknown id, unlike the methods that index _provinces
	/// directly and throw.
	/// </summary>
	public Province GetProvince ( string id )
	{
		if (!_provinces.ContainsKey(id))
		{
			DebugLog.Error("ProvinceController - Requesting province with unknown id {0}", id);
			return null;
		}

		return _provinces[id];
	}

	public List<ProvinceQueue> GetUnlockingProvinces ()
	{
		return _runningQueue.GetItems();
	}

	#region Province class
	/// <summary>
	/// Config data for one province plus the mutable _IsUnlocking flag, which the controller sets
	/// when queuing and clears when the unlock finishes or is completed instantly.
	/// </summary>
	public class Province
	{
		private string _id;
		private int _unlockTime;
		private ProvinceType _type;
		private bool _isUnlocking;

		public Province ( string id, string continentId, ProvinceType type, int unlockTime, ParsedShopConfigCost cost, IEnumerable<Shire> shiresInProvince )
		{
			_id = id;
			_ContinentId = continentId;
			_type = type;
			_unlockTime = unlockTime;
			Cost = cost;
			_Shires = shiresInProvince;
		}

		public string _Id
		{
			get
			{
				return _id;
			}
		}

		public string _ContinentId { get; private set; }

		public int _UnlockTime
		{
			get
			{
				return _unlockTime;
			}
		}

		public ParsedShopConfigCost Cost { get; private set; }

		public ProvinceType _Type
		{
			get
			{
				return _type;
			}
		}

		public bool _IsUnlocking
		{
			get
			{
				return _isUnlocking;
			}
			set
			{
				_isUnlocking = value;
			}
		}

		public IEnumerable<Shire> _Shires { get; private set; }
	}
	#endregion
}
