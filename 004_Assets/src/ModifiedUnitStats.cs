/*
 * Computes a unit's effective stats by keeping its base UnitStats together with a dictionary that
 * maps each AffectedStats key to a bonus and a multiplier. Each stat property looks up its key and
 * returns (base + bonus) * modifier, rounded for integer stats. The buff system reaches the same
 * dictionary through _StatModifiers, so its edits change what the getters return. ApplyStatChange
 * builds a new instance instead of changing this one.
 */
using System.Collections.Generic;
using System;

using UnityEngine;

public class ModifiedUnitStats 
{
	/// <summary>
	/// Class storing the modifier and bonus variables for a stat that has been affected by a buff/debuff or something.
	/// </summary>
	public class ModifiedStat
	{
		/// <summary>
		/// Added to the base stat before the modifier is applied.
		/// </summary>
		public float _bonus;
		/// <summary>
		/// Starts at 1 so that a new entry leaves the base stat unchanged.
		/// </summary>
		public float _modifier = 1.0f;
		
		public ModifiedStat()
		{
			
		}
		public ModifiedStat(ModifiedStat original)
		{
			_bonus = original._bonus;
			_modifier = original._modifier;
		}
		
		
		/// <summary>
		/// Bonus is added before multiplying: base 10, bonus 2, modifier 1.5 gives (10 + 2) * 1.5 =
		/// 18.
		/// </summary>
		public float GetValue(float baseStat)
		{
			return (baseStat + _bonus) * this._modifier;
		}
	}
	
	
	
	
	UnitStats _baseStats;
	Dictionary<AffectedStats, ModifiedStat> _statModifiers;
	
	public ModifiedUnitStats(UnitStats baseStats)
	{		
		// Wraps the given stats in a new UnitStats instead of storing the caller's reference.
		this._baseStats = new UnitStats(baseStats);
		_statModifiers = new Dictionary<AffectedStats,ModifiedStat>();
		// Seeds one neutral entry (bonus 0, modifier 1) for each of the enum values 0 through 15,
		// so the getters can index the dictionary directly.
		for (int i= 0 ; i < 16; i++)
		{
			AffectedStats temp = (AffectedStats)i;
			_statModifiers.Add(temp, new ModifiedStat());
		}
	}
	public ModifiedUnitStats(ModifiedUnitStats original)
	{
		//Copy constructor.
		_baseStats = new UnitStats(original._baseStats);
		_statModifiers = new Dictionary<AffectedStats,ModifiedStat>();
		foreach(KeyValuePair<AffectedStats, ModifiedStat> pair in original._statModifiers)
		{
			// Builds a new ModifiedStat for each entry, so the copy and the original do not share
			// modifier objects.
			_statModifiers.Add(pair.Key, new ModifiedStat(pair.Value));
		}
	}
	
	
	
	public int _AttackRating	//En skadebonus till båda adreslerna i de attackerande vapnen.
	{
		get
		{
			// Math.Round uses banker's rounding by default, so 2.5 becomes 2 and 3.5 becomes 4.
			return (int) Math.Round(_statModifiers[AffectedStats.AttackRating].GetValue(_baseStats._AttackRating));
		}
	}
	public int _Armor	/// <summary>
						///Skadereduktion mot enbart de fysiska skadetyperna
						/// </summary>
	{
		get
		{
			return (int) Math.Round(_statModifiers[AffectedStats.Armor].GetValue(_baseStats._Armor));
		}
	}
	public int _Resistance
	{
		get
		{
			return (int) Math.Round(_statModifiers[AffectedStats.Resistance].GetValue(_baseStats._Resistance));
		}
	}
	public int _AttackRange
	{
		get
		{
			return (int) Math.Round(_statModifiers[AffectedStats.Range].GetValue(_baseStats._AttackRange));
		}
	}
	public int _Hitpoints
	{
		get
		{
			return (int) Math.Round(_statModifiers[AffectedStats.HP].GetValue(_baseStats._Hitpoints));
		}
	}
	public int _MaxAttackPower
	{
		get
		{
			return (int) Math.Round(_statModifiers[AffectedStats.DamageMax].GetValue(_baseStats._MaxAttackPower));
		}
	}
	public int _MinAttackPower
	{
		get
		{
			return (int) Math.Round(_statModifiers[AffectedStats.DamageMin].GetValue(_baseStats._MinAttackPower));
		}
	}
	public int _MovementRange
	{
		get
		{
			return (int) Math.Round(_statModifiers[AffectedStats.MovementPoints].GetValue(_baseStats._MovementRange));
		}
	}
	
	//Critical stats.
	public int _CriticalMultiplier
	{
		get
		{
			return (int) Math.Round(_statModifiers[AffectedStats.CriticalMultiplier].GetValue(_baseStats._CriticalMultiplier));
		}
	}
	public float _CriticalChance
	{
		get
		{
			// Left unrounded because the chance is a float.
			return _statModifiers[AffectedStats.CriticalChance].GetValue(_baseStats._CriticalChance);
		}
	}
	public int _CriticalBonus
	{
		get
		{
			return (int)Math.Round(_statModifiers[AffectedStats.CriticalBonus].GetValue(_baseStats._CriticalBonus));
		}
	}
	
	public float _Decimate
	{
		get
		{
			return _statModifiers[AffectedStats.Decimate].GetValue(_baseStats._Decimate);
		}
	}
	public int _FullStackSize
	{
		get
		{
			// Truncates instead of rounding, so 7.9 becomes 7.
			return (int)(_statModifiers[AffectedStats.StackSize].GetValue(_baseStats._FullStackSize));
		}
	}
			
	
	//This is a special peace of flow control used to handle damage percentage modifiers.
	public float _DamageMultiplier(int baseDamage)
	{
		// Applies the Damage entry to the damage value the caller passes in, because Damage has no
		// base value stored in UnitStats.
		return _statModifiers[AffectedStats.Damage].GetValue(baseDamage);
	}
	public float _DamageBonus
	{
		get
		{
			return _statModifiers[AffectedStats.Damage]._bonus;
		}
	}
	public float _DamageModifier
	{
		get
		{
			return _statModifiers[AffectedStats.Damage]._modifier;
		}
	}
	
	//This property allows the buff system to retreive all the stat modifiers at once.
	public Dictionary<AffectedStats, ModifiedStat> _StatModifiers
	{
		get
		{
			// Returns the live dictionary rather than a copy, so the buff system's changes take
			// effect here directly.
			return _statModifiers;
		}
	}
	
	/// <summary>
	/// This is called after the stats are removed from the buff controller since they are no longer applied.
	/// </summary>
	public void Destroy()
	{
	}
	
	public override string ToString ()
	{
		string describer = string.Empty;
		foreach(KeyValuePair<AffectedStats, ModifiedStat> pair in _statModifiers)
		{
			// Pads each name with tabs to line up the columns: i runs from n/7 up to 4, so a
			// 5-letter name gets 4 tabs and a 14-letter name gets 2.
			int n = (pair.Key.ToString()).Length;
			describer += pair.Key.ToString();
			for(int i = n/7; i < 4; i++) 
			{
				describer+="\t";
			}
			describer += ": " + "mod= " + pair.Value._modifier + " bon= " + pair.Value._bonus + "\n";
		}
		
				
		
		return describer; 
	}
	
	
	
	
	public ModifiedUnitStats ApplyStatChange(UnitStats statChange)
	{
		// Works on a copy, so this instance keeps its current values. The copy carries over the
		// current bonuses and modifiers.
		ModifiedUnitStats result = new ModifiedUnitStats(this);
		// Only the copy's base stats change; its modifiers stay as they were copied.
		result._baseStats.ApplyStatChange(statChange);
		return result;
	}
	public ModifiedUnitStats ApplyStatChange(ModifiedUnitStats statChange)
	{
		ModifiedUnitStats result = new ModifiedUnitStats(this);
		result._baseStats.ApplyStatChange(statChange);
		return result;
	}
	public float GetBaseValue(AffectedStats stat)
	{
		switch (stat)
		{
		case AffectedStats.Armor:
			return _baseStats._Armor;
		case AffectedStats.AttackRating:
			return _baseStats._AttackRating;
		case AffectedStats.CriticalMultiplier:
			return _baseStats._CriticalMultiplier;
		case AffectedStats.DamageMin:
			return _baseStats._MinAttackPower;
		case AffectedStats.DamageMax:
			return _baseStats._MaxAttackPower;
		case AffectedStats.HP:
			return _baseStats._Hitpoints;
		case AffectedStats.MovementPoints:
			return _baseStats._MovementRange;
		case AffectedStats.Range:
			return _baseStats._AttackRange;
		case AffectedStats.Resistance:
			return _baseStats._Resistance;
		case AffectedStats.CriticalChance:
			return _baseStats._CriticalChance;
		case AffectedStats.CriticalBonus:
			return _baseStats._CriticalBonus;
		case AffectedStats.Decimate:
			return (float)_baseStats._Decimate;
		case AffectedStats.StackSize:
			return _baseStats._FullStackSize;
		default:
			// Damage and any key not listed here have no base value in UnitStats, so they return
			// 0.
			return 0.0f;
		}
	}
}
