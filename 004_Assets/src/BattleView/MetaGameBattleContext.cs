/*
 * Unity component that bundles the meta-game services a battle uses: HUD, end-of-battle behaviour,
 * XP formula, camera shake info, unit info and event subscriber lists. Interface-typed properties
 * are backed by public inspector fields. The subscriber lists are exposed only as enumerables, so
 * listeners are added through the public list fields.
 */
using System.Collections.Generic;

using BattleLogic;

using UnityEngine;

namespace BattleView
{
    public class MetaGameBattleContext : MonoBehaviour, IMetaGameBattleContext
    {
        public UnityContextBattleHud ContextHud;
        public UnityBattleEndBehaviour BattleEndBehaviour;
        public UnityXpFormula XpFormulaObject;
        public IBattleCameraInfo BattleCameraInfoObject;
        public MetaGameUnitCollection UnitInfos;
        public List<IGameStateEventListener> StateSubscribers = new List<IGameStateEventListener>();
        public List<IGameInteractionEventListener> InteractionSubscribers = new List<IGameInteractionEventListener>();
        
        public UnityContextBattleHud Hud { get { return ContextHud; } set { ContextHud = value; } }
        /// <summary>
        /// Setters here and below store the value through `as`, so assigning an implementation of a
        /// different concrete type leaves the field null.
        /// </summary>
        public IBattleEndBehaviour EndBehaviour { get { return BattleEndBehaviour; } set { BattleEndBehaviour = value as UnityBattleEndBehaviour; } }
        public BattleExtension.Formulas.IXpFormula XPFormula { get { return XpFormulaObject; } set { XpFormulaObject = value as UnityXpFormula; } }
        /// <summary>
        /// When nothing was assigned, the getter lazily wraps a default-constructed shake config
        /// and keeps it, so CameraInfo never returns null.
        /// </summary>
        public IBattleCameraInfo CameraInfo { get { if (BattleCameraInfoObject == null) BattleCameraInfoObject = new BattleCameraInfo(new Parsed.GameConfig.ParsedCameraShakeConfig()); return BattleCameraInfoObject; } set { BattleCameraInfoObject = value; } }
        public IMetaGameUnitCollection UnitInfoCollection { get { return UnitInfos; } set { UnitInfos = value as MetaGameUnitCollection; } }
        public bool IsFirstBattle { get; set; }
        public string ShireId { get; set; }
        public IEnumerable<IGameStateEventListener> StateEventSubscribers { get { return StateSubscribers; } }
        public IEnumerable<IGameInteractionEventListener> InteractionEventSubscribers { get { return InteractionSubscribers; } }
    }
}
