/*
 * Keeps the player's stock for each supply type and the hard currency's type, both loaded from
 * outside. Reads give 0 for a null or unknown type. DeductFromSupply and SetSupply both store
 * through SetSupply, which raises _OnSupplyChange. Instant-buy questions are passed on to
 * InstantCurrencyController.
 */
using System;
using System.Collections.Generic;
using Hero.Models;

/// <summary>
/// The player's supplies (resources by type, the user state's own entries) and the hard currency's type;
/// tells listeners of every change.
/// </summary>
public class SupplyController {

	public event Action<string, int> _OnSupplyChange;

	private Dictionary<string, ParsedResource> _supplies = new Dictionary<string, ParsedResource>();
	private string _hardCurrencyType;
	private InstantCurrencyController _instantCurrencyController;

	public SupplyController( InstantCurrencyController instantCurrencyController, GameModel gameModel ) {
		_instantCurrencyController = instantCurrencyController;
	}

	/// <summary>
	/// Builds a new type-to-stock dictionary on each get, so editing the returned dictionary leaves
	/// the stored resources unchanged.
	/// </summary>
	public Dictionary<string, int> _Supplies {
		get {
			var supplies = new Dictionary<string, int>();
			foreach ( var supply in _supplies ) {
				supplies[ supply.Key ] = supply.Value.stock;
			}
			return supplies;
		}
	}

	/// <summary>
	/// Replaces the whole map, and null gives an empty one. Loading raises no change event.
	/// </summary>
	public void LoadSuppliesFromUserState( Dictionary<string, ParsedResource> resources ) {
		_supplies = resources ?? new Dictionary<string, ParsedResource>();
	}

	public void LoadHCTypeFromConfig( string hardCurrencyType ) {
		_hardCurrencyType = hardCurrencyType;
	}

	public string GetHCType() {
		return _hardCurrencyType;
	}

	/// <summary>
	/// Before LoadHCTypeFromConfig the type is null, which GetAmountOfSupply turns into 0.
	/// </summary>
	public int GetAmountOfHC() {
		return GetAmountOfSupply( _hardCurrencyType );
	}

	public int GetAmountOfSupply( string supplyType ) {
		ParsedResource resource;
		return supplyType != null && _supplies.TryGetValue( supplyType, out resource ) ? resource.stock : 0;
	}

	public bool CanInstaBuy( string supplyType ) {
		return _instantCurrencyController.CanBeBoughtInstantly( supplyType );
	}

	public int CalculateInstaBuyCost( string supplyType, int remainingResources ) {
		return _instantCurrencyController.CalculateInstaBuyCost( supplyType, remainingResources );
	}

	public bool CanAfford( string supplyType, int amount ) {
		return GetAmountOfSupply( supplyType ) >= amount;
	}

	/// <summary>
	/// The result is not held at zero: a stock of 5 and an amount of 8 store -3 and report -3 to
	/// listeners.
	/// </summary>
	public void DeductFromSupply( string supplyType, int amount ) {
		SetSupply( supplyType, GetAmountOfSupply( supplyType ) - amount );
	}

	/// <summary>
	/// A missing type gets a new entry before the amount is stored, then listeners get the type and
	/// its new amount.
	/// </summary>
	public void SetSupply( string supplyType, int amount ) {
		ParsedResource resource;
		if ( !_supplies.TryGetValue( supplyType, out resource ) ) {
			resource = new ParsedResource();
			_supplies[ supplyType ] = resource;
		}
		resource.stock = amount;
		if ( _OnSupplyChange != null ) {
			_OnSupplyChange( supplyType, amount );
		}
	}
}
