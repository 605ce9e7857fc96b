using System;
using System.Collections.Generic;

// A mission the player can fight on the world map: the battle that a shire holds, of one battle type.
// Its subclasses tell where the enemy army comes from (MissionBuilder picks one by the type's MissionLoadingType).
public abstract class APlayableMission {

	protected BattleTypeConfig _typeConfig;
	protected Shire _shire;
	protected List<StatefulRegiment> _regimentsInArmy;
	private string _battleUUID;

	protected APlayableMission( BattleTypeConfig typeConfig )
	{
		_typeConfig = typeConfig;
	}

	/// <summary>
	/// Must run before any shire-based property, since they all read _shire and throw
	/// NullReferenceException until it is set.
	/// </summary>
	public virtual void Setup( string playerUuid, Shire shire )
	{
		_shire = shire;
		// For example, player "p1" on mission "m7" gives "p1_m7".
		_battleUUID = string.Format( "{0}_{1}", playerUuid, shire._MissionId );
	}

	// forgets the enemy army taken for the battle
	public virtual void Cleanup()
	{
		_regimentsInArmy = null;
	}

	// the enemy's regiments, as many as the map has enemy spawn points
	public abstract List<StatefulRegiment> GetRegimentsInArmy();

	public Shire _Shire
	{
		get { return _shire; }
	}

	public string _ShireId
	{
		get { return _shire._Id; }
	}

	public string _MissionId
	{
		get { return _shire._MissionId; }
	}

	// the player's battle on this mission, for tracking
	public string _BattleUUID
	{
		get { return _battleUUID; }
	}

	public string _BattleType
	{
		get { return _shire._Type; }
	}

	public bool IsPVSE
	{
		// Ordinal, case-sensitive comparison with "PVSE".
		get { return _shire._Type == "PVSE"; }
	}

	public string _IndicatorId
	{
		get { return _typeConfig._IndicatorId; }
	}

	public string _MapId
	{
		get { return _shire._MapId; }
	}

	public string _SpawnPointSetId
	{
		get { return _shire._SpawnPointSetId; }
	}

	public string _ItemDataId
	{
		get { return _shire._ItemDataId; }
	}

	public string[] _EnvironmentItems
	{
		get { return _shire._EnvironmentItems; }
	}

	/// <summary>
	/// Subclasses may override these to report an army other than the shire's.
	/// </summary>
	public virtual string _ArmyId
	{
		get { return _shire._ArmyId; }
	}

	public virtual double _ArmyScore
	{
		get { return _shire._ArmyScore; }
	}

	public virtual int _CreatedAt
	{
		get { return _shire._CreatedAt; }
	}

	// the enemy player's id, name, rank and points: no player stands behind a shire's own army,
	// which fights under the shire's id (as GameFlowManager names its player)
	public virtual string PVPPlayerId
	{
		get { return string.Empty; }
	}

	public virtual string PlayerName()
	{
		return _ShireId;
	}

	public virtual string PVPRank
	{
		get { return string.Empty; }
	}

	public virtual Int32 PVPPoints
	{
		get { return 0; }
	}

	public string ChallengePortraitSpriteName()
	{
		// The portrait is looked up by the shire's continent.
		return _typeConfig._RegionConfig[ _shire._ContinentId ].challengePortraitSprite;
	}

	// the medal goal with the given id, or null if the mission has none
	public ParsedPerformanceDescription GetPerformanceIndicator( string id )
	{
		ParsedPerformanceDescription indicator;
		_shire.AdditionalPerformanceIndicators.TryGetValue( id, out indicator );
		return indicator;
	}

	protected int CountEnemySpawnPoints()
	{
		// Reads the global game model's configuration, and uses the shire's map and spawn set ids,
		// so Setup must run first.
		var maps = GameFlowManager._Instance.GameModel.Config.ConfigFile.maps;
		return maps[ _shire._MapId ].spawnPointSets[ _shire._SpawnPointSetId ].aiSpawnPointCount;
	}
}
