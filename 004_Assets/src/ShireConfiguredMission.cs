/*
 * Builds a battle mission whose enemy army comes from the shire's campaign army. Each campaign
 * regiment is turned into a ParsedStatefulRegiment and then into a StatefulRegiment. The resulting
 * list is capped at the number of enemy spawn points and cached for later calls.
 */
using General;
using System.Collections.Generic;

public class ShireConfiguredMission : APlayableMission {

	RegimentsController _regimentsController;

	public ShireConfiguredMission( BattleTypeConfig typeConfig, RegimentsController regimentsController ) : base( typeConfig )
	{
		_regimentsController = regimentsController;
	}

	public override List<StatefulRegiment> GetRegimentsInArmy()
	{
		if (_regimentsInArmy != null)
			return _regimentsInArmy;

		CampaignRegiment[] campiReggys = _shire._Army;
		
		// A shire with no army yields a fresh empty list that is not cached, so each call checks
		// the shire again.
		if ( campiReggys == null )
			return new List<StatefulRegiment>();

		List <StatefulRegiment> army = new List<StatefulRegiment>( campiReggys.Length );
		foreach( CampaignRegiment campaignRegiment in campiReggys )
		{
			ParsedStatefulRegiment parsedStatefulRegiment 	= this.CreateParsedStatefulRegimentForCampaignRegiment( campaignRegiment );
			StatefulRegiment regiment 						= parsedStatefulRegiment.GetRegiment( GameFlowManager._RegimentsController );
			
			army.Add( regiment );
		}
		
		// Regiments beyond the spawn point count are dropped in army order: five regiments and
		// three spawn points keep the first three.
		int stackCount = this.CountEnemySpawnPoints();

		List <StatefulRegiment> boundedArmey = new List<StatefulRegiment>( stackCount );
		foreach ( StatefulRegiment regi in army )
		{
			if ( stackCount == 0 )
				break;
			boundedArmey.Add( regi );
			stackCount--;
		}
		_regimentsInArmy = boundedArmey;
		return boundedArmey;
	}

	private ParsedStatefulRegiment CreateParsedStatefulRegimentForCampaignRegiment( CampaignRegiment campaignRegiment )
	{
		ParsedStatefulRegiment parsedReggy 	= new ParsedStatefulRegiment();
		// Default and fallback abilities come from the base regiment in the global regiments
		// controller, while the template comes from the injected controller. Items and recommended
		// items start empty.
		Regiment baseReggy					= GameFlowManager._RegimentsController.GetRegiment( campaignRegiment._RegimentId );
		
		parsedReggy.level						= campaignRegiment._Level;
		parsedReggy.name						= campaignRegiment._RegimentId;
		parsedReggy.template					= this._regimentsController.GetRegimentsDefaultTemplateID( campaignRegiment._RegimentId );
		parsedReggy.stackSize					= campaignRegiment._StackSize;
		parsedReggy.starLevel					= campaignRegiment._StarLevel;
		parsedReggy.score						= campaignRegiment._RegimentScore;
		parsedReggy.items						= new string[0];
		parsedReggy.recommendedItems			= new string[0];
		parsedReggy.abilities					= campaignRegiment._Abilities;
		parsedReggy.defaultAbility				= baseReggy.defaultAbility;
		parsedReggy.fallbackAbility				= baseReggy.fallbackAbility;
		
		// A stack size of zero or less is raised to 1, so an entry with stack size 0 still yields
		// a regiment of size 1, and the entry is logged with its army and regiment ids.
		if ( parsedReggy.stackSize < 1 )
		{
			parsedReggy.stackSize = 1;
			DebugLog.Error( "Modified stack size was less than 1. Army id: {0}, regiment id: {1}", this._ArmyId, parsedReggy.name );
		}
		
		return parsedReggy;
	}
}
