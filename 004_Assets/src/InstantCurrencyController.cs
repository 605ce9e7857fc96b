/*
 * Turns remaining time or missing resources into premium-currency costs by evaluating named cost
 * curves through a CostCurvesController. LoadFromConfig must run first. It stores the curve
 * controller, maps each instant-finish category to a curve id, and copies the buy curves for each
 * supply type. Finish costs round up. Buy costs round to the nearest value and are zero for
 * unknown supply types.
 */
using System;
using System.Collections.Generic;
using Hero.Models;

public class InstantCurrencyController : ICurrencyConverter
{
	private Dictionary<string, string> _instantBuyCostCurves;
	private CostCurvesController _curvesController;
	private Dictionary<InstantFinishType, string> _instaFinishCurvesPerType;

	public void LoadFromConfig(CostCurvesController costCurvesController, string instaFinishProvinceUnlock, string instaFinishRegimentUpgrade, string instaFinishItemUpgrade, string instaFinishRegimentRecovery, string instaFinishCurve, Dictionary<string,string> parsedInstaBuyCostCurves)
	{
		_curvesController = costCurvesController;
		_instaFinishCurvesPerType = new Dictionary<InstantFinishType, string>();
		_instaFinishCurvesPerType.Add(InstantFinishType.ProvinceUnlock, instaFinishProvinceUnlock);
		_instaFinishCurvesPerType.Add(InstantFinishType.RegimentUpgrade, instaFinishRegimentUpgrade);
		_instaFinishCurvesPerType.Add(InstantFinishType.ItemUpgrade, instaFinishItemUpgrade);
		_instaFinishCurvesPerType.Add(InstantFinishType.RegimentRecovery, instaFinishRegimentRecovery);
		_instaFinishCurvesPerType.Add(InstantFinishType.Default, instaFinishCurve);

		// The curves are copied into a new dictionary, so later changes to the parsed dictionary
		// do not affect lookups.
		_instantBuyCostCurves = new Dictionary<string, string>();
		foreach (KeyValuePair<string, string> pair in parsedInstaBuyCostCurves)
		{
			if (!_instantBuyCostCurves.ContainsKey(pair.Key))
			{
				_instantBuyCostCurves.Add(pair.Key, pair.Value);
			}
			else
			{
				DebugLog.Error("InstantCurrencyController.LoadFromConfig: There is already a cost curve defined for supply type \"{0}\"", pair.Key);
			}
		}
	}

	public void Destroy()
	{
		_curvesController = null;
	}

	public int CalculateInstaFinishCost(InstantFinishType type, int remainingSeconds)
	{
		// Only the five types added in LoadFromConfig have an entry, and any other type throws
		// KeyNotFoundException. Ceiling means a curve value of 3.2 costs 4.
		return (int)Math.Ceiling(_curvesController.Evaluate(_instaFinishCurvesPerType[type], remainingSeconds));
	}

	public int CalculateInstaBuyCost(string supplyType, int remainingResources)
	{
		int cost = 0;
		if (_instantBuyCostCurves.ContainsKey(supplyType))
		{
			// Math.Round rounds halves to even, so 2.5 becomes 2 and 3.5 becomes 4.
			cost = (int)Math.Round(_curvesController.Evaluate(_instantBuyCostCurves[supplyType], remainingResources));
		}
		return cost;
	}

	/// <summary>
	/// This is the same key check that makes CalculateInstaBuyCost return 0.
	/// </summary>
	public bool CanBeBoughtInstantly(string type)
	{
		return _instantBuyCostCurves.ContainsKey(type);
	}
}
