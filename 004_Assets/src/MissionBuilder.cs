/*
 * Creates the playable mission for a battle type by looking up its config and dispatching on the
 * config's loading type to a registered factory. Config-loaded types become shire-configured
 * missions using the regiments controller. User-state invasions become invasion missions using the
 * invasions and items controllers. The factory table is filled once, in the constructor.
 */
using System;
using Alsanor.Foundation.Json;
using System.Collections.Generic;
using static GameConfig;
using System.Collections.Generic;
using System;

public class MissionBuilder {

	private Dictionary<MissionLoadingType, Func< BattleTypeConfig, APlayableMission >> _missionBuilders;
	private RegimentsController _regimentsController;
	private ItemsController _itemsController;
	private InvasionsController _invasionsController;
	private GameConfigBattleConfig.TypesConfig _battleTypesConfig;

	public MissionBuilder( GameConfigBattleConfig.TypesConfig battleTypesConfig, RegimentsController regimentsController, ItemsController itemsController, InvasionsController invasionsController )
	{
		_battleTypesConfig = battleTypesConfig;
		_regimentsController = regimentsController;
		_itemsController = itemsController;
		_invasionsController = invasionsController;
		this.SetupBuilders();
	}

	/// <summary>
	/// Releases only the controller references; the factory table stays registered.
	/// </summary>
	public void Destroy() {
		_regimentsController = null;
		_itemsController = null;
		_invasionsController = null;
	}

	private void SetupBuilders()
	{
		_missionBuilders = new Dictionary<MissionLoadingType, Func< BattleTypeConfig, APlayableMission >>();

		_missionBuilders.Add( MissionLoadingType.Config,	    		this.BuildConfigArmyBasedMission	);
		_missionBuilders.Add( MissionLoadingType.UserStateInvasion,  		this.BuildInvasionMission			);
	}

	/// <summary>
	/// Returns null in two cases: when the battle type is missing from the config, which is not
	/// logged, and when no factory exists for its loading type, which logs an error.
	/// </summary>
	public APlayableMission Build( string battleType )
	{
		APlayableMission mission = null;

		if ( _battleTypesConfig._TypeConfigs.ContainsKey( battleType ) )
		{
			MissionLoadingType missionLoadingType 	= _battleTypesConfig._TypeConfigs[battleType]._MissionLoadingType;
			BattleTypeConfig typeConfig				= _battleTypesConfig._TypeConfigs[ battleType ];

			if ( this._missionBuilders.ContainsKey( missionLoadingType ) )
			{
				Func< BattleTypeConfig, APlayableMission > buildMethod = this._missionBuilders[ missionLoadingType ];
				// The factory gets the whole type config, which the mission's base class receives.
				mission = buildMethod( typeConfig );
			}
			else
			{
				DebugLog.Error( "MissionBuilder.Build: There is no builder method defined for mission loading type \"{0}\"", missionLoadingType );
			}
		}

		return mission;
	}

	private APlayableMission BuildConfigArmyBasedMission( BattleTypeConfig typeConfig )
	{
		return new ShireConfiguredMission( typeConfig, this._regimentsController );
	}

	private APlayableMission BuildInvasionMission( BattleTypeConfig typeConfig )
	{
		return new InvasionConfiguredMission( typeConfig, this._invasionsController, this._itemsController );
	}
}
