/*
 * Holds a battle setup as one scene component: board, players, battle config, random seed,
 * environment and winning condition, each a settable property that subclasses may override.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BattleExtension.Configuration;
using BattleExtension.Enumerations;

namespace BattleView {
    public class BattleDefinition : MonoBehaviour, IBattleDefinition {
    	ITileDefinition[] tileTypes;
        public WinningConditionTypes WinningCondition { get; set; }

        /// <summary>
        /// Backing store for Board, protected so subclasses can read or replace it without going
        /// through the virtual property.
        /// </summary>
        protected IBoardDefinition _board;

        public virtual IBoardDefinition Board {
            get {
                return _board;
            }
            set {
                _board = value;
            }
        }

        public virtual IEnumerable<IPlayerDefinition> Players { get; set; }

        public virtual IBattleConfig BattleConfig { get; set; }

        public virtual int Seed { get; set; }

        public virtual IEnvironmentDefinition Environment { get; set; }
        
    }
}
