/*
 * Writes a debug log line for each battle state event it receives. OnGameStateEvent passes the
 * event to its Accept method with this logger as the visitor, and the event's type picks which
 * Visit overload runs. Attack, move, push-back, damage, heal, explode, turn and game-end events
 * print some of their data. Most other events print only their name, and a sequence event prints
 * nothing.
 */
using System.Linq;
using BattleLogic;
using BattleLogic.Actions;

namespace BattleExtension.Logging
{
    /// <summary>
    /// Battle logger that writes to unity's console 
    /// </summary>
    public class BattleUnityConsoleLogger : IGameStateEventListener, IGameStateVisitor
    {
        /// <summary>
        /// The placeholders are not in argument order: {10} is the last argument, CappedDamage, and
        /// sits right after the raw damage, while {3} to {9} follow the list. The stats are read
        /// through each unit's DamageSystem, so both attacker and defender need one.
        /// </summary>
        public void Visit(UnitAttackedEvent attack)
        {
            DebugLog.Info("Unit {0} attacked {1} and dealt {2} damage (capped={10}), critical={3}, defender died={4}, Attacker.Attack={5}, Defender.Def={6}, Defender.Res={7}. MaxEff={8}, MinEff={9}",
                          attack.Attacker,
                          attack.Defender,
                          attack.Damage,
                          attack.Critical,
                          attack.DefenderDied,
                          attack.Attacker.DamageSystem.UnitStats.Attack,
                          attack.Defender.DamageSystem.UnitStats.Defense,
                          attack.Defender.DamageSystem.UnitStats.Resist,
                          attack.Defender.DamageSystem.MaxMultiplier,
                          attack.Defender.DamageSystem.MinMultiplier,
                          attack.CappedDamage);
        }

        public void Visit(UnitMovedEvent move)
        {
            DebugLog.Info("UnitMovedEvent: {0} moved from {1} to {2}", move.Unit, move.Source, move.Destination);
        }

        /// <summary>
        /// Turn changes carry nested effect events. Each is visited with this same logger, so their
        /// lines appear between the two brace lines.
        /// </summary>
        public void Visit(TurnChangedEvent move)
        {
            DebugLog.Info("TurnChangedEvent: Next player is: {0}", move.Player);

            DebugLog.Info("Subevents: {");

            foreach (var s in move.Effects)
            {
                s.Accept(this);
            }

            DebugLog.Info("}");
        }

        public void Visit(GameEndedEvent gameEnded)
        {
            DebugLog.Info("Game Ended: Winner is: {0}", gameEnded.Winner);
        }

        /// <summary>
        /// Sequence events produce no log line, and their contents aren't visited here.
        /// </summary>
        public void Visit(SequenceEvent move)
        {
        }

        public void Visit(PushedBackEvent pb)
        {
            // The damage is read from the push-back's own Attack, so that Attack must be present.
            DebugLog.Info("PushedBackEvent: Unit {0} pushed back {1} and did {2} damage (capped: {3})", pb.Attacker, pb.Defender, pb.Attack.Damage, pb.Attack.CappedDamage);
        }

        public void OnGameStateEvent(IGameStateEvent gameEvent)
        {
            gameEvent.Accept(this);
        }

        /// <summary>
        /// Like most of the handlers below, this writes only the event name and none of its data.
        /// </summary>
        public void Visit(LanceDancedEvent gameEvent)
        {
            DebugLog.Info("LanceDancedEvent");
        }

        public void Visit(NovaEvent gameEvent)
        {
            DebugLog.Info("NovaEvent");
        }

        /// <summary>
        /// The line is labelled VillageEffectHealedEvent rather than with the type name, so search
        /// the log for that label.
        /// </summary>
        public void Visit(HealEffectEvent gameEvent)
        {
            DebugLog.Info("VillageEffectHealedEvent recovered {0} HP = +{1} Soldiers.", gameEvent.Hitpoints, gameEvent.Soldiers);
        }

        public void Visit(FireEffectActivatedEvent gameEvent)
        {
            DebugLog.Info("FireEffectActivatedEvent");
        }

        public void Visit(FireEffectDeactivatedEvent gameEvent)
        {
            DebugLog.Info("FireEffectDeactivatedEvent");
        }

        public void Visit(DamageReceivedEvent gameEvent)
        {
            DebugLog.Info("DamageReceivedEvent deals {0} damage to {1}, died={2}", gameEvent.Damage, gameEvent.Defender, gameEvent.DefenderDied);
        }

        public void Visit(RainOfFireEvent gameEvent)
        {
           DebugLog.Info("RainOfFireEvent");
        }

        public void Visit(UnitAddedEvent gameEvent)
        {
            DebugLog.Info("UnitAddedEvent");

        }

        public void Visit(UnitRemovedEvent gameEvent)
        {
            DebugLog.Info("UnitRemovedEvent");
        }

        public void Visit(RetributionEvent gameEvent)
        {
            DebugLog.Info("RetributionEvent");
        }

     

        public void Visit(CollectItemEvent gameEvent)
        {
            DebugLog.Info("CollectItemEvent");
        }

        /// <summary>
        /// The attacker is appended directly after the event name, with no separator.
        /// </summary>
        public void Visit(ExplodeEvent gameEvent)
        {
           DebugLog.Info("ExplodeEvent{0}", gameEvent.Attacker);
        }

        public void Visit(MortarEvent gameEvent)
        {
            DebugLog.Info("MortarEvent");
        }

        public void Visit(DualShotEvent gameEvent)
        {
            DebugLog.Info("DualShotEvent");
        }

        public void Visit(AttackedEmptyTileEvent gameEvent)
        {
            DebugLog.Info("AttackedEmptyTileEvent");
        }

        public void Visit(CripplingShotEvent gameEvent)
        {
            DebugLog.Info("CripplingShotEvent");
        }

        public void Visit(FuriousWhirlwindEvent gameEvent)
        {
            DebugLog.Info("FuriousWhirlwindEvent");
        }

        public void Visit(BuffChangedEvent gameEvent)
        {
            DebugLog.Info("BuffChangedEvent");
        }

        public void Visit(BonusPostMultiplierChangedEvent gameEvent)
        {
            DebugLog.Info("BonusPostMultiplierChangedEvent");
        }

        public void Visit(CounteredEvent gameEvent)
        {
            DebugLog.Info("CounteredEvent");
        }

        public void Visit(ChainLightingEvent gameEvent)
        {
            DebugLog.Info("ChainLightingEvent");
        }

        public void Visit(MonsterSlayerEvent gameEvent)
        {
            DebugLog.Info("MonsterSlayerEvent");
        }

        public void Visit(LockEvent gameEvent)
        {
            DebugLog.Info("LockEvent");
        }

        public void Visit(TreeOfHealingEvent gameEvent)
        {
            DebugLog.Info("TreeOfHealingEvent");
        }

        public void Visit(TreeHealedEvent gameEvent)
        {
            DebugLog.Info("TreeHealedEvent");
        }

        public void Visit(TreeCorruptedEvent gameEvent)
        {
            DebugLog.Info("TreeCorruptedEvent");

        }

        public void Visit(DevourEvent gameEvent)
        {
            DebugLog.Info("DevourEvent");
        }

        public void Visit(SlamEvent gameEvent)
        {
            DebugLog.Info("SlamEvent");
        }

        public void Visit(DeviousStrikeEvent gameEvent)
        {
            DebugLog.Info("DeviousStrikeEvent");
        }

        public void Visit(WeaknessEvent gameEvent)
        {
            DebugLog.Info("WeaknessEvent");
        }

        public void Visit(TreeOfCorruptionEvent gameEvent)
        {
            DebugLog.Info("TreeOfCorruptionEvent");
        }

        public void Visit(BloodFrenzyActivatedEvent gameEvent)
        {
			DebugLog.Info("BloodFrenzyActivatedEvent");
        }
    }
}
