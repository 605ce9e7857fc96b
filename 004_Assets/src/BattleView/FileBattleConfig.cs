/*
 * Builds a battle definition from Unity-side configuration components. Init takes the map config
 * and player list and parses the battle config and board from the first player's JSON source. It
 * then picks a random seed and fills each player's Units in a way chosen by that player's concrete
 * configuration type. InitEnvironment must run after Init, because it reads the board Init
 * creates. It swaps each environment unit template for a positioned copy at the next matching item
 * spawn point. Environment stays null until InitEnvironment has run.
 */
using System;
using System.Collections.Generic;
using HeroLinq;
using Parsed.GameConfig;

using BattleExtension.Configuration;

using BattleLogic;

using UnityEngine;

using Alsanor.LitJSON;

namespace BattleView
{
    public class FileBattleConfig: BattleDefinition
    {
        private MapConfiguration mapConfig;
        private List<MonoPlayerConfiguration> playerList;

        private IEnvironmentDefinition envDef;

        public   FileBattleConfig()
        {
        }
        /// <summary>
        /// Gets the list of players of the battle.
        /// </summary>
        /// <value>A collection of players.</value>
        public override IEnumerable<IPlayerDefinition> Players { get { return playerList.OfType<IPlayerDefinition>(); } }

        /// <summary>
        /// Init this battle config with the given map and playerlist.
        /// </summary>
        /// <param name="mapConfig">Map config.</param>
        /// <param name="playerList">Player list.</param>
        public void Init(MapConfiguration mapConfig, List<MonoPlayerConfiguration> playerList)
        {
            this.mapConfig = mapConfig;
            this.playerList = playerList;
            // The first player's JSON source supplies the map, spawn, item, tile and battle config
            // text shared by the whole battle.
            var JSONConfig = playerList.First().JsonSource;

            // The battle config is parsed before the board because the board parser takes it as an
            // argument.
            BattleConfig = new BattleConfigJsonParser(JSONConfig.GetBattleConfig());
            // Unity's integer Range excludes its maximum, so the seed lies in 0 to int.MaxValue -
            // 1 and is drawn anew on every Init call.
            Seed = UnityEngine.Random.Range(0, int.MaxValue);
            _board = new BoardJsonParser(JSONConfig.GetMap(), JSONConfig.GetSpawnData(), JSONConfig.GetItemData(), JSONConfig.GetTileType(), BattleConfig);

            //init all players
            foreach (IPlayerDefinition player in playerList)
            {
                // Each `as` cast yields null when the player is not of that type. The else-if
                // chain below handles only the first matching type, in this order. A player of
                // none of these types keeps whatever Units it already had.
                var armyConf = player as ArmyPlayerConfiguration;
                var JSONStatePlayer = player as JsonStatePlayerConfiguration;
                var JSONStatePlayerFromServer = player as JsonStatePlayerServerConfiguration;
                var ShirePlayer = player as ShirePlayerConfiguration;
                var invasionPlayer = player as JsonStateInvasionPlayerServerConfiguration;


                if (armyConf)
                {
                    DebugLog.Warning("armyPlayer json source=({0})", armyConf.JsonSource);

                    // Army path chains three parsers: unit templates feed the regiments factory,
                    // which feeds the army factory. The regiments of the army named by ArmyName
                    // become the player's units.
                    var unitTemplateFactory = new UnitTemplateJsonParser(armyConf.JsonSource.GetUnitTemplates());
                    var regimentsFactory = new RegimentsFactoryJsonParser(armyConf.JsonSource.GetRegiments(), unitTemplateFactory);
                    var armyFactory = new ArmyFactoryJsonParser(armyConf.JsonSource.GetArmies(), regimentsFactory);

                    armyConf.Units = armyFactory.getArmyRegiments(armyConf.ArmyName).ToList();
                }
                else
                 if (JSONStatePlayer)
                {
                    // The player's TextAsset is parsed into a session, and regiments are then
                    // built from its user regiments, item states and item details.
                    BattleExtension.Configuration.ParsedUserSession state = JsonMapper.ToObject<BattleExtension.Configuration.ParsedUserSession>(JSONStatePlayer.JsonState.text);

                    var unitTemplateFactory = new UnitTemplateJsonParser(JSONStatePlayer.JsonSource.GetUnitTemplates());
                    var regimentsFactory = new RegimentsFactoryJsonParser(JSONStatePlayer.JsonSource.GetRegiments(), unitTemplateFactory);

                    // The server-state paths pass the current Unix time in this last argument,
                    // while this file-state path passes 0.
                    var allyRegiments = PlayerJsonParser.ParseRegiments(state.user.regiments, state.user.itemStates, state.user.itemDetails, regimentsFactory, 0);
                    JSONStatePlayer.Units = allyRegiments.OfType<IUnitDefinition>().ToList();
                }
                else
                 if (JSONStatePlayerFromServer)
                {
                    var unitTemplateFactory = new UnitTemplateJsonParser(JSONStatePlayerFromServer.JsonSource.GetUnitTemplates());
                    var regimentsFactory = new RegimentsFactoryJsonParser(JSONStatePlayerFromServer.JsonSource.GetRegiments(), unitTemplateFactory);

                    // Server regiments and item states are converted pair by pair into the New*
                    // parsed types, keeping their keys. Config items are converted one by one, so
                    // ParseRegiments gets the same shapes it receives on other paths.
                    var allyRegiments = PlayerJsonParser.ParseRegiments(JSONStatePlayerFromServer.UserState.regiments.Select(kv => new KeyValuePair<string, NewParsedUserRegiment>(kv.Key, kv.Value.ToNewParsedUserRegiment())), JSONStatePlayerFromServer.UserState.itemStates.Select(kv => new KeyValuePair<string, NewParsedItemState>(kv.Key, kv.Value.toNewParsedItemState())), JSONStatePlayerFromServer.Items.Select(v => v.toNewParsedConfigItem()), regimentsFactory, HeroTime.UtcNowUnix);
                    JSONStatePlayerFromServer.Units = allyRegiments.OfType<IUnitDefinition>().ToList();
                }
                else
                 if (ShirePlayer)
                {
                    var unitTemplateFactory = new UnitTemplateJsonParser(ShirePlayer.JsonSource.GetUnitTemplates());
                    var regimentsFactory = new RegimentsFactoryJsonParser(ShirePlayer.JsonSource.GetRegiments(), unitTemplateFactory);
                    // Shire path mirrors the army path but reads the shires JSON and picks the
                    // regiments for ShireId.
                    var shireFactory = new ShireArmyFactoryJsonParser(ShirePlayer.JsonSource.GetShires(), regimentsFactory);

                    ShirePlayer.Units = shireFactory.getShireRegiments(ShirePlayer.ShireId).ToList();
                }
                else 
                if (invasionPlayer) //Same as JsonStatePlayerFromServer but with an invasion
                {
                    var unitTemplateFactory = new UnitTemplateJsonParser(invasionPlayer.JsonSource.GetUnitTemplates());
                    var regimentsFactory = new RegimentsFactoryJsonParser(invasionPlayer.JsonSource.GetRegiments(), unitTemplateFactory);

                    // Regiments and item states come from the selected invasion entry rather than
                    // the user's top-level state. Config items still come from the player's Items.
                    var invasion = invasionPlayer.UserState.invasions[invasionPlayer.InvasionId];
                    var allyRegiments = PlayerJsonParser.ParseRegiments(invasion.regiments.Select(kv => new KeyValuePair<string, NewParsedUserRegiment>(kv.Key, kv.Value.ToNewParsedUserRegiment())), invasion.itemStates.Select(kv => new KeyValuePair<string, NewParsedItemState>(kv.Key, kv.Value.toNewParsedItemState())), invasionPlayer.Items.Select(v => v.toNewParsedConfigItem()), regimentsFactory, HeroTime.UtcNowUnix);
                    invasionPlayer.Units = allyRegiments.OfType<IUnitDefinition>().ToList();
        }
            }

            Players = playerList.OfType<IPlayerDefinition>();
        }

        /// <summary>
        /// Inits the environment with the given environment config.
        /// </summary>
        /// <param name="environmentDef">environment config</param>
        public void InitEnvironment(IEnvironmentDefinition environmentDef)
        {
            //Add environment units
            List<IEnvironmentUnitDefinition> environmentUnits = new List<IEnvironmentUnitDefinition>();
            //Barrel and Mortar positions according to the assigend item_data.json (BarrelSpawns and MortarSpawns)
             // Strings based on contents of ItemData.ItemID            
            if (this._board.ItemData is  IEnumerable<IItemData>) {
                // Spawn points are item data entries whose ItemId contains the explosives or
                // mortar type string. Because this is a substring match, any id containing that
                // text counts.
                var barrelsInfo = this._board.ItemData.Where(i => i.ItemId.Contains(LoadingConstants.TYPE_EXPLOSIVES));
                var mortarsInfo = this._board.ItemData.Where(i => i.ItemId.Contains(LoadingConstants.TYPE_MORTAR));

                // Separate cursors hand out spawn points in item-data order, so each spawn point
                // is used at most once.
                int barrelIndex = 0;
                int mortarIndex = 0;
                int barrelsCount = barrelsInfo.Count();
                int mortarsCount = mortarsInfo.Count();                
                // Example: with two explosive spawn items and three barrel templates, the first
                // two barrels take those positions, and the third logs a warning and is dropped.
                // Templates that are neither barrel nor mortar never produce a unit. If ItemData
                // is null or not an IItemData sequence, this loop is skipped and the environment
                // ends up empty.
                foreach (IEnvironmentUnitDefinition environmentUnit in environmentDef.Units)
                {
                    EnvironmentUnitDefinition newEnvironmentUnit = null;
                    

                    if (environmentUnit.ViewDefinition.Type == BattleExtension.Enumerations.EnvironmentUnitTypes.Barrel) { 
                        if (barrelIndex < barrelsCount) { 
                            var barrelInfo = barrelsInfo.ElementAt(barrelIndex++);
                            // The copy keeps the template's ally index and battle definition. It
                            // takes its view id from the spawn item's ItemId and its position from
                            // the item's X and Y.
                            newEnvironmentUnit = new EnvironmentUnitDefinition(environmentUnit.AllyIndex, environmentUnit.BattleDefinition, new EnvironmentViewDefinition(BattleExtension.Enumerations.EnvironmentUnitTypes.Barrel, barrelInfo.ItemId));
                            newEnvironmentUnit.X = barrelInfo.X;
                            newEnvironmentUnit.Y= barrelInfo.Y;
                            DebugLog.Info("Adding Barrel at ({0},{1})", newEnvironmentUnit.X, newEnvironmentUnit.Y);
                        } else {
                            DebugLog.Warning("Not enough Barrel Spawn Points defined in ItemData!");
                        }
                    }

                    if (environmentUnit.ViewDefinition.Type == BattleExtension.Enumerations.EnvironmentUnitTypes.Mortar)
                    {
                        if (mortarIndex < mortarsCount) {
                            var mortarInfo = mortarsInfo.ElementAt(mortarIndex++);
                            newEnvironmentUnit = new EnvironmentUnitDefinition(environmentUnit.AllyIndex, environmentUnit.BattleDefinition, new EnvironmentViewDefinition(BattleExtension.Enumerations.EnvironmentUnitTypes.Mortar, mortarInfo.ItemId));
                            newEnvironmentUnit.X = mortarInfo.X;
                            newEnvironmentUnit.Y= mortarInfo.Y;
                            DebugLog.Info("Adding Mortar at ({0},{1})", newEnvironmentUnit.X, newEnvironmentUnit.Y);

                        } else {
                            DebugLog.Warning("Not enough Mortar Spawn Points defined in ItemData!");
                        }
                    }

                    // Still null when the template's type matched nothing or its spawn points ran
                    // out.
                    if (newEnvironmentUnit != null) {                        
                        environmentUnits.Add(newEnvironmentUnit);
                    }
                }
            }
            // Replaced on every call, even with an empty list, so a second call discards earlier
            // environment units.
            this.envDef = new EnvironmentDefinition{Units=environmentUnits };
        }
        
        /// <summary>
        /// Gets the environment config.
        /// </summary>
        /// <value>The environment config.</value>
        public override IEnvironmentDefinition Environment
        {
            get
            {
                return envDef;
            }
        }
    }
}
