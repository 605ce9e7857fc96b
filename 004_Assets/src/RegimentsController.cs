/*
 * Holds the player's regiment state: static regiment definitions and templates, owned and locked
 * regiments, and their timed recovery. The constructor builds empty stores, Init wires in the
 * upgrade, currency, supply and timer collaborators, and the Load methods fill the stores from
 * parsed data. A regiment whose availableAt lies in the future enters a recovery queue, and the
 * queue's completion event finishes it. Meanwhile, timer events raise its stack size one per-stack
 * interval at a time. Recover and promote actions change local state and currency without waiting
 * for the server confirmation callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Hero.Controllers;
using Hero.Tracking;
using Alsanor.Foundation;

public class RegimentsController
{
	/// <summary>
	/// Static definitions keyed by id and filled by LoadRegiments. Each one gets its unitType from
	/// its template.
	/// </summary>
	private Dictionary<string, Regiment> _regimentsInGame;
	/// <summary>
	/// Owned regiments keyed by id, mirrored in PlayerRegiments. The recovery, cost and timer loops
	/// iterate over that list.
	/// </summary>
	private Dictionary<string, StatefulRegiment> _regimentsOfPlayers;
	/// <summary>
	/// Locked regiments keyed by id, mirrored in LockedRegiments. GetPlayersRegiment falls back to
	/// this store.
	/// </summary>
	private Dictionary<string, StatefulRegiment> _regimentsLocked;
	private RegimentTemplatesController _regimentTemplateController;
	private InstantCurrencyController _instantCurrencyController;
	private SupplyController _supplyController;
	private RegimentUpgradesController _regimentsUpgradesController;
	/// <summary>
	/// Tracks unfinished recoveries keyed by regiment id. Its completion event is subscribed to
	/// OnRecoveryCompleted in Init.
	/// </summary>
	private UpgradeQueue<RecoveringQueueItem> _runningItemsQueue;
	private Action<string> _onRegimentFullyRecovered;
	private Action<string> _onRegimentPartiallyRecovered;
	private RegimentsXPConversionRate _regimentXpConfig;
	private Hero.Models.GameModel gameModel = null;
	/// <summary>
	/// Starts as a no-op. Destroy invokes it once and then sets it to null.
	/// </summary>
	private Action _cleanServerCommandCallbacks = () => {};
	
	public Action<string> _OnRegimentFullyRecovered
	{
		get { return _onRegimentFullyRecovered; }
		set { _onRegimentFullyRecovered = value; }
	}

	public Action<string> _OnRegimentPartiallyRecovered
	{
		get { return _onRegimentPartiallyRecovered; }
		set { _onRegimentPartiallyRecovered = value; }
	}

	public Action<string> _OnPurchasedRegiment
	{
		get;
		set;
	}

	public Action<string> _OnPromoteRegiment
	{
		get;
		set;
	}

	public RegimentsXPConversionRate _RegimentXpConfig
	{
		get { return _regimentXpConfig; }
	}

	public List<StatefulRegiment> PlayerRegiments { get; private set; }

	public List<StatefulRegiment> LockedRegiments { get; private set; }

	/// <summary>
	/// Only the template controller and empty stores are created here. The currency, supply and
	/// upgrade collaborators stay null until Init.
	/// </summary>
	public RegimentsController()
	{
		_regimentTemplateController = new RegimentTemplatesController();
		_regimentsInGame = new Dictionary<string, Regiment>();
		_regimentsOfPlayers = new Dictionary<string, StatefulRegiment>();
		PlayerRegiments = new List<StatefulRegiment>();
		_regimentsLocked = new Dictionary<string, StatefulRegiment>();
		LockedRegiments = new List<StatefulRegiment>();
		_runningItemsQueue = new UpgradeQueue<RecoveringQueueItem>("recovery");
	}

	/// <summary>
	/// Must run before any load or recovery call, because it gives the timer controller to the
	/// recovery queue and subscribes OnRecoveryCompleted. The XP rates are copied into a new
	/// RegimentsXPConversionRate rather than keeping the parsed object.
	/// </summary>
	public void Init(RegimentUpgradesController regimentsUpgradesController, TimerController timerController, InstantCurrencyController instantCurrencyController, SupplyController supplyController, ParsedRegimentRecovery regimentRecoveryConfig, ParsedRegimentXPConversionRate regimentXpConfig, Hero.Network.Server server, Hero.Models.GameModel gameModel)
	{
		_regimentsUpgradesController = regimentsUpgradesController;
		_instantCurrencyController = instantCurrencyController;
		_supplyController = supplyController;
		_runningItemsQueue.Init(timerController);
		_runningItemsQueue._OnQueuedItemCompleted += OnRecoveryCompleted;
		_regimentXpConfig = new RegimentsXPConversionRate();
		_regimentXpConfig.LoadFromConfig(regimentXpConfig);
		this.gameModel = gameModel;
	}

	/// <summary>
	/// Unsubscribes from the queue before destroying it. Clear is called while PlayerRegiments and
	/// the owned dictionary still exist, so the timers are unscheduled by id before both are set to
	/// null. After this the controller cannot be reused.
	/// </summary>
	public void Destroy()
	{
		DebugLog.Info("Destroying Regiments Controller");
		_regimentTemplateController.Destroy();
		_regimentTemplateController = null;
		_regimentsUpgradesController = null;
		_regimentsInGame.Clear();
		_regimentsInGame = null;
		_instantCurrencyController = null;
		_supplyController = null;
		_runningItemsQueue._OnQueuedItemCompleted -= OnRecoveryCompleted;
		_runningItemsQueue.Destroy();
		_runningItemsQueue = null;
		Clear();
		_regimentsOfPlayers = null;
		PlayerRegiments = null;
		LockedRegiments = null;
		if (_cleanServerCommandCallbacks != null)
		{
			_cleanServerCommandCallbacks();
		}
		_cleanServerCommandCallbacks = null;
	}

	public void Clear()
	{
		// Runs before the lists are emptied, because it walks PlayerRegiments to find the task
		// ids. Emptying the lists first would leave those timers scheduled.
		StopAllAutoUpdatesOfStackSizeRecovery();
		_regimentsLocked.Clear();
		_regimentsOfPlayers.Clear();
		PlayerRegiments.Clear();
		LockedRegiments.Clear();
	}

	public void LoadRegimentTemplates(ParsedRegimentTemplate[] templates)
	{
		_regimentTemplateController.LoadRegiments(templates);
	}

	/// <summary>
	/// Replaces every definition. A duplicate id is logged and the first one kept. The template's
	/// _BaseClass is read directly, so each templateId must resolve to a template.
	/// </summary>
	public void LoadRegiments(Regiment[] regiments)
	{
		_regimentsInGame.Clear();
		foreach (Regiment reg in regiments)
		{
			if (!_regimentsInGame.ContainsKey(reg.id))
			{
				RegimentTemplate template = GetRegimentTemplate(reg.templateId);
				reg.unitType = template._BaseClass;
				_regimentsInGame.Add(reg.id, reg);
			}
			else
			{
				DebugLog.Warning("RegimentsController - LoadRegiments: Regiment already in list. ID: {0}", reg.id);
			}
		}
	}

	/// <summary>
	/// Reloads all owned regiments. The queue is emptied and StoreAllItems runs before the loop, so
	/// each LoadPlayerRegiment can take its equipped items through TakeInventoryItem. Stack-size
	/// timers are stopped one regiment at a time inside LoadPlayerRegiment.
	/// </summary>
	public void LoadPlayerRegiments(Dictionary<string, ParsedStatefulRegiment> regiments, bool fullStateReload)
	{
		_runningItemsQueue.Clear();
		GameFlowManager._ItemsController.StoreAllItems(fullStateReload);
		_regimentsOfPlayers.Clear();
		PlayerRegiments.Clear();
		foreach (KeyValuePair<string, ParsedStatefulRegiment> pair in regiments)
		{
			LoadPlayerRegiment(pair.Value);
		}
	}

	/// <summary>
	/// Unlike owned regiments, equipped items are only read from the locked-items inventory, not
	/// taken out of it, and no recovery or timers are set up. Add throws on a repeated regiment id.
	/// </summary>
	public void LoadLockedRegiments(Dictionary<string, ParsedStatefulRegiment> regiments)
	{
		_regimentsLocked.Clear();
		LockedRegiments.Clear();
		InventoryElement store = GameFlowManager._ItemsController.InventoryLockedItems;
		foreach (KeyValuePair<string, ParsedStatefulRegiment> reg in regiments)
		{
			ParsedStatefulRegiment prs = reg.Value;
			StatefulRegiment regiment = prs.GetRegiment(this, false);
			foreach (string uid in prs.items)
			{
				StatefulItem item = null;
				if (store.AggregatedItemsDict.ContainsKey(uid))
				{
					item = store.AggregatedItemsDict[uid].ItemState;
				}
				if (item != null)
				{
					regiment.Equip(item);
				}
				else
				{
					DebugLog.Error("RegimentsController.LoadLockedRegiments - Regiment has equipped item, but ID is unknown. Item not loaded? Regiment: {0}, itemID: {1}", regiment.id, uid);
				}
			}
			_regimentsLocked.Add(regiment.id, regiment);
			LockedRegiments.Add(regiment);
		}
	}

	/// <summary>
	/// Queues only a regiment whose recovery end is still in the future and which is not already
	/// queued. In the Core module nothing is queued or scheduled, so the queue does not drive its
	/// completion there.
	/// </summary>
	public void AddRecoveringRegimentToRunningItemsQueue(StatefulRegiment reg)
	{
		if (reg._Recovering._AvailableAt > TimerController.ConvertToUnixTimestamp(HeroTime.UtcNow) && !_runningItemsQueue.Contains(reg.id))
		{
			RecoveringQueueItem item = new RecoveringQueueItem();
			item._AvailableAt = reg._Recovering._AvailableAt;
			item._RegimentId = reg.id;

			if (GameFlowManager._CurrentModule != GameModule.Core)
			{
				_runningItemsQueue.Add(reg.id, item);
				StartAutoUpdateOfStackSizeRecovery(reg);
			}
		}
	}

	/// <summary>
	/// Any old timer for this id is unscheduled first, so a reload does not leave two running.
	/// Recovery is detected by comparing availableAt with the current Unix time: availableAt 1000
	/// against now 900 starts a 100-second recovery. Outside Core, that recovery is also queued and
	/// stack updates are scheduled.
	/// </summary>
	public void LoadPlayerRegiment(ParsedStatefulRegiment parsedRegiment)
	{
		StatefulRegiment regiment = parsedRegiment.GetRegiment(this, false);
		StopStackSizeUpdate(regiment.id);
		bool isRecovering = parsedRegiment.availableAt > TimerController.ConvertToUnixTimestamp(HeroTime.UtcNow);
		if (isRecovering)
		{
			regiment.StartRecovering(parsedRegiment.availableAt);
			RecoveringQueueItem item = new RecoveringQueueItem();
			item._AvailableAt = parsedRegiment.availableAt;
			item._RegimentId = regiment.id;

			if (GameFlowManager._CurrentModule != GameModule.Core)
			{
				_runningItemsQueue.Add(regiment.id, item);
				StartAutoUpdateOfStackSizeRecovery(regiment);
			}
		}
		for (int i = 0; i < parsedRegiment.items.Length; i++)
		{
			string uid = parsedRegiment.items[i];
			// The item is taken out of the inventory, unlike in LoadLockedRegiments. An unknown
			// uid is logged and skipped.
			StatefulItem item = GameFlowManager._ItemsController.TakeInventoryItem(uid);
			if (item != null)
			{
				regiment.Equip(item);
			}
			else
			{
				DebugLog.Warning("RegimentsController.LoadPlayerRegiments - Regiment has equipped item, but ID is unknown. Item not in inventory? Regiment: {0}, itemID: {1}", regiment.id, uid);
			}
		}
		// If the id is already present, the earlier instance stays stored and this new one is
		// dropped.
		if (!_regimentsOfPlayers.ContainsKey(regiment.id))
		{
			_regimentsOfPlayers.Add(regiment.id, regiment);
			PlayerRegiments.Add(regiment);
		}

		// A regiment that is not recovering fires the fully-recovered callback at once. There is
		// no null check here, so _OnRegimentFullyRecovered must be assigned before loading.
		if (!isRecovering)
		{
			_onRegimentFullyRecovered(regiment.id);
		}
	}

	/// <summary>
	/// Searches only the static definitions. An unknown id logs a warning and returns null.
	/// </summary>
	public Regiment GetRegiment(string regimentID)
	{
		Regiment regiment;
		if (_regimentsInGame.TryGetValue(regimentID, out regiment))
		{
			return regiment;
		}
		DebugLog.Warning("RegimentsController - Tried to access unknown regiment in game. ID: {0}", regimentID);
		return null;
	}

	public Dictionary<string, StatefulRegiment> GetLockedRegiments()
	{
		return _regimentsLocked;
	}

	public StatefulRegiment GetLockedRegiment(string regimentId)
	{
		StatefulRegiment stateReg;
		if (_regimentsLocked.TryGetValue(regimentId, out stateReg))
		{
			return stateReg;
		}
		return null;
	}

	/// <summary>
	/// Checks owned regiments first and locked ones second, so an id present in both resolves to
	/// the owned instance.
	/// </summary>
	public StatefulRegiment GetPlayersRegiment(string regimentID)
	{
		StatefulRegiment stateReg;
		if (_regimentsOfPlayers.TryGetValue(regimentID, out stateReg))
		{
			return stateReg;
		}
		if (_regimentsLocked.TryGetValue(regimentID, out stateReg))
		{
			return stateReg;
		}
		return null;
	}

	public List<StatefulRegiment> RegimentsCurrentlyRecovering()
	{
		List<StatefulRegiment> recovering = new List<StatefulRegiment>();
		for (int i = 0; i < PlayerRegiments.Count; i++)
		{
			if (PlayerRegiments[i].IsRecovering())
			{
				recovering.Add(PlayerRegiments[i]);
			}
		}
		return recovering;
	}

	public string GetRegimentsDefaultTemplateID(string regimentID)
	{
		Regiment regiment;
		if (_regimentsInGame.TryGetValue(regimentID, out regiment))
		{
			return regiment.templateId;
		}
		DebugLog.Warning("RegimentsController - tried loading default template of unknown regiment ID: {0}", regimentID);
		return null;
	}

	public RegimentTemplate GetRegimentTemplate(string templateID)
	{
		return _regimentTemplateController.GetRegimentTemplate(templateID);
	}

	/// <summary>
	/// A regiment that is not waiting counts as affordable. A waiting one needs GetAmountOfHC to be
	/// at least its current instant-finish cost.
	/// </summary>
	public bool CanAffordRegimentRecovery(StatefulRegiment regiment)
	{
		if (regiment._Recovering._IsWaiting)
		{
			int instaCost = GetRegimentRecoveryCost(regiment);
			if (_supplyController.GetAmountOfHC() >= instaCost)
			{
				return true;
			}
			return false;
		}
		return true;
	}

	public bool IsAnyRegimentRecovering()
	{
		for (int i = 0; i < PlayerRegiments.Count; i++)
		{
			if (PlayerRegiments[i].IsRecovering())
			{
				return true;
			}
		}
		return false;
	}

	public bool IsRegimentRecovering(string id)
	{
		for (int i = 0; i < PlayerRegiments.Count; i++)
		{
			StatefulRegiment reg = PlayerRegiments[i];
			if (reg.IsRecovering() && reg.id == id)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Converts the stored Unix end time to a DateTime and passes whole remaining seconds to the
	/// RegimentRecovery curve. For example, 90.7 seconds truncates to 90. An end time already past
	/// gives a negative count, which is passed on unchanged.
	/// </summary>
	public int GetRegimentRecoveryCost(StatefulRegiment regiment)
	{
		RegimentWaiting waiting = regiment._Recovering;
		DateTime dt = TimerController.ConvertFromUnixTimestamp(waiting._AvailableAt);
		DateTime now = HeroTime.UtcNow;
		int timeRemaining = (int)(dt - now).TotalSeconds;
		int instaCost = _instantCurrencyController.CalculateInstaFinishCost(InstantFinishType.RegimentRecovery, timeRemaining);
		return instaCost;
	}

	/// <summary>
	/// Evaluates the curve on each regiment's remaining time separately and adds the results,
	/// rather than evaluating it once on the summed time.
	/// </summary>
	public int GetAllRegimentsRecoveryCost()
	{
		int instaCost = 0;
		for (int i = 0; i < PlayerRegiments.Count; i++)
		{
			StatefulRegiment reg = PlayerRegiments[i];
			if (reg.IsRecovering())
			{
				instaCost += GetRegimentRecoveryCost(reg);
			}
		}
		return instaCost;
	}

	/// <summary>
	/// Shared completion path for the queue event and for paid or rewarded recovery. It removes the
	/// queue entry, finishes the regiment and resets _FullyRecoveredAt, then swaps the stack timer
	/// for one last direct stack-size update before notifying listeners.
	/// </summary>
	private void OnRecoveryCompleted(string id)
	{
		_runningItemsQueue.Remove(id);
		StatefulRegiment stateReg = GetPlayersRegiment(id);
		if (stateReg != null)
		{
			stateReg.FinishRecovery();
			// Reset
			stateReg._FullyRecoveredAt = 0;
		}
		StopStackSizeUpdate(id);
		UpdateStackSize(id);
		if(this._onRegimentFullyRecovered != null)
		{
			_onRegimentFullyRecovered(id);
		}
	}

	/// <summary>
	/// A rewarded recovery skips the affordability check and the deduction, and is sent with free
	/// set. Tracking and deduction read the regiment's recovery state before OnRecoveryCompleted
	/// runs at the end.
	/// </summary>
	public void RecoverRegimentIfAffordable(StatefulRegiment regiment, bool isRewarded = false)
	{
		if (!isRewarded && !CanAffordRegimentRecovery(regiment))
		{
			DebugLog.Warning("RegimentsController.RecoverRegimentIfAffordable - Can't afford recovery (but the recover button was pressed anyway?)");
			return;
		}

		string userId = IdentityPreferences.GetIdentity("userId", null);

		var recoverRegimentsPayload = new Hero.Network.RecoverRegimentsPayload
		{
			regimentIds = new List<string> { regiment.id },
			free = isRewarded
		};
		var recoverRegimentsAction = new Hero.Network.RecoverRegiments(userId, recoverRegimentsPayload);

		Hero.Tracking.TrackPurchaseData track = GameFlowManager._TrackingController.createPurchaseCall();
		track.Item = "recover";
		track.Diamond = isRewarded ? 0 : GetRegimentRecoveryCost(regiment);
		track.Card = regiment.id;
		track.Timer = (int)regiment.GetRemainingRecoveryTime();

		// The request is sent before the local update. The callback only logs and sends tracking,
		// so local state does not wait for confirmation.
		GameFlowManager._NetworkPopupSender.SendWithDiff(recoverRegimentsAction, gameModel, () =>
		{
			DebugLog.Info("Server confirms: unit recovered");
			track.send();
		});

		if(!isRewarded)
		{
			_supplyController.DeductFromSupply(_supplyController.GetHCType(), GetRegimentRecoveryCost(regiment));
		}

		OnRecoveryCompleted(regiment.id);
	}

	/// <summary>
	/// The caller supplies the currency, amount and upgrade ids, and no affordability check is made
	/// here. Right after sending, it raises the star level, deducts the amount and applies the
	/// bonus upgrades locally, then fires _OnPromoteRegiment.
	/// </summary>
	public void PromoteRegiment(StatefulRegiment regiment, string currencyType, int amount, List<string> upgradeIDs)
	{
		string userId = IdentityPreferences.GetIdentity("userId", null);
		var promoteAction = new Hero.Network.PromoteRegiment(userId, regiment.id);
		
		GameFlowManager._NetworkPopupSender.SendWithDiff(promoteAction, gameModel, () => 
		{ 
			DebugLog.Info("Server confirms: unit promoted"); 
		});

		regiment.IncreaseStarLevel();
		_supplyController.DeductFromSupply(currencyType, amount);
		
		_regimentsUpgradesController.ApplyBonusUpgradesImmediately(regiment.id, upgradeIDs);
		
		if (_OnPromoteRegiment != null)
		{
			_OnPromoteRegiment(regiment.id);
		}
	}

	/// <summary>
	/// Puts every recovering owned regiment into one request and sums their remaining seconds for
	/// tracking. For example, 30.5 and 40.6 seconds give a Timer of 71 after the int cast.
	/// </summary>
	public void RecoverAllRegimentsIfAffordable()
	{
		string userId = IdentityPreferences.GetIdentity("userId", null);

		var recoverRegimentsPayload = new Hero.Network.RecoverRegimentsPayload();
		recoverRegimentsPayload.regimentIds = new List<string>();

		float deltaFinishTime = 0;

		for (int i = 0; i < PlayerRegiments.Count; i++)
		{
			StatefulRegiment reg = PlayerRegiments[i];
			if (reg.IsRecovering())
			{
				recoverRegimentsPayload.regimentIds.Add(reg.id);
				deltaFinishTime += reg.GetRemainingRecoveryTime ();
			}
		}
		var recoverRegimentsAction = new Hero.Network.RecoverRegiments(userId, recoverRegimentsPayload);

		var epoch = HeroTime.UtcNowUnixFractionalSeconds;

		Hero.Tracking.TrackPurchaseData track = GameFlowManager._TrackingController.createPurchaseCall();
		track.Item = "recover_all";
		track.Diamond = GetAllRegimentsRecoveryCost();
		track.Card = string.Join(",", recoverRegimentsPayload.regimentIds.ToArray());
		track.Timer = (int)deltaFinishTime;

		GameFlowManager._NetworkPopupSender.SendWithDiff(recoverRegimentsAction, gameModel, () =>
		{
			DebugLog.Info("Server confirms: units recovered");
			track.send();
		});

		// Deducts before the loop below finishes the regiments, because the total only counts
		// regiments that still report IsRecovering.
		_supplyController.DeductFromSupply(_supplyController.GetHCType(), GetAllRegimentsRecoveryCost());

		// IsRecovering is tested again for each regiment, and each one is finished through the
		// shared completion path.
		for (int i = 0; i < PlayerRegiments.Count; i++)
		{
			StatefulRegiment reg = PlayerRegiments[i];
			if (reg.IsRecovering())
			{
				OnRecoveryCompleted(reg.id);
			}
		}
	}

	public bool CanAffordRecoveryOfAllRegiments()
	{
		int instaCost = GetAllRegimentsRecoveryCost();
		return _supplyController.GetAmountOfHC() >= instaCost;
	}

	/// <summary>
	/// Builds a new upgrade set for each id from the game model's config, in the given order. An
	/// empty array gives an empty list.
	/// </summary>
	public List<StatefulRegimentUpgradeSet> GetRegimentOwnedUpgradeSets(string[] upgradeSetIds)
	{
		List<StatefulRegimentUpgradeSet> list = new List<StatefulRegimentUpgradeSet>();
		for (int i = 0; i < upgradeSetIds.Length; i++)
		{
			string upgradeSetId = upgradeSetIds[i];
			StatefulRegimentUpgradeSet regimentUpgradeSet = new StatefulRegimentUpgradeSet();
			regimentUpgradeSet.LoadFromConfig(gameModel.Config.GetUpgradeSets(upgradeSetId));
			list.Add(regimentUpgradeSet);
		}
		return list;
	}

	/// <summary>
	/// Only owned regiments are covered. Locked regiments never have timers scheduled.
	/// </summary>
	public void StopAllAutoUpdatesOfStackSizeRecovery()
	{
		for(int i = 0; i < PlayerRegiments.Count; i++)
		{
			StopStackSizeUpdate(PlayerRegiments[i].id);
		}
	}

	/// <summary>
	/// Aligns updates to the per-stack interval: the remainder of the remaining time divided by
	/// that interval is when the next unit returns. With 100 seconds per stack, 250 remaining
	/// schedules a one-off event at 50, and 200 remaining schedules one at 0. With 50 remaining,
	/// the remainder equals the total, so a recurring 100-second event is scheduled instead. A
	/// per-stack value of zero or less uses 1 as the divisor, which keeps the float modulo from
	/// becoming NaN.
	/// </summary>
	public void StartAutoUpdateOfStackSizeRecovery(StatefulRegiment regiment)
	{
		float timeToRecoverFully = regiment.GetRemainingRecoveryTime();
		float timeToRecoverFirstUnit = timeToRecoverFully % (regiment._RecoveryTimePerStack <= 0 ? 1 : regiment._RecoveryTimePerStack);

		DebugLog.Info("Recovery: {0}", regiment.id);
		DebugLog.Info("time till recovered: {0}", timeToRecoverFully);
		DebugLog.Info("recovery time per stack: {0}", regiment._RecoveryTimePerStack);
		DebugLog.Info("time to recover first unit: {0}", timeToRecoverFirstUnit);

		if (timeToRecoverFully != timeToRecoverFirstUnit) {
			DebugLog.Info ("Scheduling ONE event");
			GameFlowManager._TimerController.ScheduleEvent(timeToRecoverFirstUnit, UpdatePartiallyRecoveredUnit, regiment.id, 0, GetRegimentRecoveryTaskId(regiment.id));
		} else {
			DebugLog.Info ("Scheduling MULTIPLE event");
			GameFlowManager._TimerController.ScheduleRecurringEvent(regiment._RecoveryTimePerStack, UpdateStackSize, regiment.id, GetRegimentRecoveryTaskId(regiment.id));
		}

		// The stack size is synced to the remaining time now, not only when the first event fires.
		regiment.UpdateStackSizeToRecoveryTime();
	}

	/// <summary>
	/// Handles the one-off event. It syncs the stack size, notifies listeners, and if recovery is
	/// still running, switches to the recurring per-stack event under the same task id.
	/// </summary>
	private void UpdatePartiallyRecoveredUnit (string statefulRegimentId)
	{
		StatefulRegiment regiment = GetPlayersRegiment (statefulRegimentId);
		if (regiment != null) {
			regiment.UpdateStackSizeToRecoveryTime ();

			if (_onRegimentPartiallyRecovered != null) {
				_onRegimentPartiallyRecovered (statefulRegimentId);
			}

			if (regiment.IsRecovering ()) {
				GameFlowManager._TimerController.ScheduleRecurringEvent (regiment._RecoveryTimePerStack, UpdateStackSize, regiment.id, GetRegimentRecoveryTaskId (regiment.id));
			}
		}
	}

	/// <summary>
	/// Recurring handler that unschedules its own task id once the regiment stops recovering.
	/// OnRecoveryCompleted also calls it once directly.
	/// </summary>
	private void UpdateStackSize (string statefulRegimentId)
	{
		StatefulRegiment regiment = GetPlayersRegiment (statefulRegimentId);
		if (regiment != null) {
			regiment.UpdateStackSizeToRecoveryTime ();

			if (_onRegimentPartiallyRecovered != null) {
				_onRegimentPartiallyRecovered (statefulRegimentId);
			}

			if (!regiment.IsRecovering ()) {
				GameFlowManager._TimerController.UnScheduleEvent (GetRegimentRecoveryTaskId (regiment.id));
			}
		}
	}

	private void StopStackSizeUpdate(string statefulRegimentId)
	{
		GameFlowManager._TimerController.UnScheduleEvent(GetRegimentRecoveryTaskId(statefulRegimentId));
	}

	/// <summary>
	/// There is one task id per regiment, shared by the one-off and recurring events, so
	/// unscheduling it stops whichever one is active.
	/// </summary>
	private string GetRegimentRecoveryTaskId(string statefulRegimentId)
	{
		return "regimentRecovery_" + statefulRegimentId;
	}

	/// <summary>
	/// Returns the seconds until the latest _FullyRecoveredAt among recovering owned regiments.
	/// Returns 0 if none is recovering or all those times have already passed.
	/// </summary>
	public int CalculateLongestCurrentRecoveryTime()
	{
		int longest = 0;
		int now = TimerController.ConvertToUnixTimestamp(HeroTime.UtcNow);

		for (int i = 0; i < PlayerRegiments.Count; i++)
		{
			StatefulRegiment reg = PlayerRegiments[i];
			if (reg.IsRecovering())
			{
				int unixtime = reg._FullyRecoveredAt;
				int timeLeft = unixtime - now;
				if (timeLeft > longest)
				{
					longest = timeLeft;
				}
			}
		}
		return longest;
	}

	public void HandleOnPurchasedRegiment(string id)
	{
		if (_OnPurchasedRegiment != null)
		{
			_OnPurchasedRegiment(id);
		}
	}

	/// <summary>
	/// Exposes the Unix recovery end time through IUpgradeQueueItem. The regiment id is also used
	/// as its queue key.
	/// </summary>
	private class RecoveringQueueItem : IUpgradeQueueItem
	{
		public int _AvailableAt;
		public string _RegimentId;

		public int GetAvailableAt()
		{
			return this._AvailableAt;
		}
	}
}

/// <summary>
/// Read-only XP conversion settings copied from parsed config. Every value keeps its default until
/// LoadFromConfig runs.
/// </summary>
public class RegimentsXPConversionRate
{
	private float _baseXpModifier;
	private float _damageXpModifier;
	private float _killXpModifier;
	public Dictionary<UnitType, float> _ClassXpModifiers;
	private string _xpGainCostCurveId = string.Empty;
	private string _xpGainByArmyScoreCostCurveId = string.Empty;

	public RegimentsXPConversionRate ()
	{
	}

	public float _BaseXpModifier
	{
		get { return _baseXpModifier ; }
	}

	public float _DamageXpModifier
	{
		get { return _damageXpModifier; }
	}

	public float _KillXpModifier
	{
		get { return _killXpModifier; }
	}

	public string _XpGainCostCurveId
	{
		get { return _xpGainCostCurveId; }
	}

	public string _XpGainByArmyScoreCostCurveId
	{
		get { return _xpGainByArmyScoreCostCurveId; }
	}

	/// <summary>
	/// Narrows the parsed doubles to float and rebuilds the per-class map. Add throws if two keys
	/// convert to the same UnitType.
	/// </summary>
	public void LoadFromConfig (ParsedRegimentXPConversionRate xpConfig)
	{
		_baseXpModifier = (float)xpConfig.baseXpModifier;
		_damageXpModifier = (float)xpConfig.damageXpModifier;
		_killXpModifier = (float)xpConfig.killXpModifier;
		_xpGainCostCurveId = xpConfig.xpGainCostCurveId;
		_xpGainByArmyScoreCostCurveId = xpConfig.xpGainByArmyScoreCostCurveId;

		_ClassXpModifiers = new Dictionary<UnitType, float>();

		foreach (KeyValuePair<string, double> pair in xpConfig.classXpModifiers)
		{
			_ClassXpModifiers.Add (StringUtils.StringToUnitType (pair.Key), (float)pair.Value);
		}
	}
}
