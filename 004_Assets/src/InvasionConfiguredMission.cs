/*
 * Builds a battle mission whose enemy army comes from an invasion received by InvasionsController,
 * found by the mission id parsed as an integer. Setup must run before _ArmyScore is read, because
 * it computes the score from the invasion's regiments. GetRegimentsInArmy builds the enemy
 * regiments, caps them at the number of enemy spawn points and caches the result.
 */
using System;
using System.Collections.Generic;
using HeroLinq;

public class InvasionConfiguredMission : APlayableMission {
	private InvasionsController _invasionsController;
	private ItemsController _itemsController;
	private double calculatedArmyScore;

	public InvasionConfiguredMission( BattleTypeConfig typeConfig, InvasionsController invasionsController, ItemsController itemsController ) : base( typeConfig )
	{
		_invasionsController = invasionsController;
		_itemsController = itemsController;
	}

	/// <summary>
	/// Returns null when no invasion has been received for this mission id; Convert.ToInt32 throws
	/// if the id is not numeric.
	/// </summary>
	private Invasion _invasion
	{
		get {
			int missionId = (int)Convert.ToInt32( _MissionId );
			if ( _invasionsController._InvasionsReceived.ContainsKey( missionId ) )
			{
				return _invasionsController._InvasionsReceived[ missionId ];
			}
			return null;
		}
	}
	public override string _ArmyId
	{
		get { return _MissionId; }
	}
	/// <summary>
	/// These getters read the invasion directly, so they require the mission id to be present among
	/// the received invasions.
	/// </summary>
	public string _UserId
	{
		get{ return _invasion._UserId;	}
	}
	public override double _ArmyScore
	{
		get { return calculatedArmyScore; }
	}
	public override string PVPPlayerId
    {
		get { return _UserId;				  }
	}
	public override string PlayerName()
    {
		return _invasion._UserName;
	}
	public override string PVPRank
	{
		get { return _invasion._Rank; 	}
	}
	public override Int32 PVPPoints
	{
		get { return _invasion._Pvpp;	}
	}
	public override int _CreatedAt
	{
		get { return _invasion._Created;}
	}

	public override void Setup( string playerUuid, Shire shire )
	{
		base.Setup( playerUuid, shire );
		if ( _invasion != null )
		{
			// The army score is the sum of the highest regiment scores that fit on the field. With
			// scores 5, 9 and 3 and two spawn points, the sort gives 9, 5, 3 and the score is 14.
			// With fewer regiments than spawn points, all of them are summed.
			double[] sortedArmy = _invasion._Regiments.Values.Select( (regiment) => { return regiment.score; } ).ToArray();
			System.Array.Sort( sortedArmy, ( a, b ) => { return b.CompareTo(a); } );
			calculatedArmyScore = sortedArmy.Take( EnemySlotsonBattlefield() ).Aggregate( 0.0, (acc, item) => acc + item );
		}
	}

	public override List<StatefulRegiment> GetRegimentsInArmy()
	{
		if (_regimentsInArmy != null)
			return _regimentsInArmy;

		// Unlike the score, the regiments kept here are the first ones in the dictionary's
		// enumeration order, not the highest-scoring ones.
		List <StatefulRegiment> army = new List<StatefulRegiment>( _invasion._Regiments.Count );
		foreach ( ParsedStatefulRegiment reggy in _invasion._Regiments.Values )
		{
			StatefulRegiment regi = reggy.GetRegiment( GameFlowManager._RegimentsController );
			regi.singleSoldierScore = 0.0f;
			army.Add( regi );
		}

		int stackCount = EnemySlotsonBattlefield();

		List <StatefulRegiment> boundedArmey = new List<StatefulRegiment>( stackCount );
		foreach ( StatefulRegiment regi in army )
		{
			if ( stackCount == 0 )
				break;
			boundedArmey.Add( regi );
			stackCount--;
		}
		// Later calls return this same list without rebuilding it.
		_regimentsInArmy = boundedArmey;
		return boundedArmey;
	}

	private int EnemySlotsonBattlefield()
	{
		return this.CountEnemySpawnPoints();
	}

	public override void Cleanup()
	{
		base.Cleanup();
	}
}
