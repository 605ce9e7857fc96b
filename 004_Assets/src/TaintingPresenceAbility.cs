/*
 * A passive ability that, when a turn is about to change away from a human-side opponent, takes a
 * share of original HP from the weakest hostile unit on a connected neighboring tile. It
 * subscribes to turn changes only once its unit is added to the board, and unsubscribes on
 * removal.
 */
using System;
using BattleLogic;
using BattleLogic.Abilities;
using BattleLogic.Tiles;
using BattleLogic.Units;
using System.Collections.Generic;
using System.Linq;

public class TaintingPresenceAbility : IAbility, IPassiveAbility {

    HeroBattleState state;
    BaseUnit unit;

    public double DamagePercentage;

    public TaintingPresenceAbility(BaseUnit unit, HeroBattleState state, double multiplier) {

        this.unit = unit;
        this.state = state;

        DamagePercentage = multiplier;

        // Subscription waits for board placement, because DealDamange reads CurrentTile.
        unit.OnAddToBoardEventHandler.AddAction((_) => HookToEvents());

    }

    void HookToEvents() {

        state.OnTurnWillChangeEventHandler.AddAction(OnTurnWillChange);
        unit.OnRemoveFromBoardEventHandler.AddAction(OnRemovedUnit);

    }

    private void OnTurnWillChange(HeroBattleState state) {

        var player = state.CurrentPlayer();

        // Fires on opponents' turns only, skipping the owner's own turns and any EnvironmentAI
        // player.
        if (player != unit.Owner && !(player is BattleLogic.Players.EnvironmentAI)) {

            DealDamange();

        }

    }

    private void OnRemovedUnit(BaseUnit unit) {

        state.OnTurnWillChangeEventHandler.RemoveAction(OnTurnWillChange);

    }

    void DealDamange() {

        List<BaseUnit> targets = new List<BaseUnit>();

        foreach (ITile neighbor in unit.CurrentTile.ConnectedNeighbors()) {

            BaseUnit target = neighbor.GetContent(state.Board) as BaseUnit;

            if (target != null && target.Owner != unit.Owner) {

                EnvironmentUnit env = target as EnvironmentUnit;

                // An environment unit allied with this unit's owner is not a target.
                if (env != null && env.Ally == unit.Owner) {

                    continue;

                }

                targets.Add(target);

            }

        }

        if (targets.Count > 0) {

            // The target is the lowest current HP. OrderBy is stable, so on a tie the earliest
            // neighbor wins.
            BaseUnit weakest = targets.OrderBy(e => e.DamageSystem.HP()).First();

            // The cast truncates, and the damage is capped at remaining HP. For example,
            // OriginalHP 30 at 0.15 gives 4.5, which becomes 4, and a target with 3 HP takes 3.
            int damage = Math.Min(weakest.DamageSystem.HP(), (int)(weakest.DamageSystem.OriginalHP * DamagePercentage));
            weakest.TakeDamage(damage, unit);

            DamagePart[] parts = new DamagePart[] {
                new DamagePart(DamagePartType.Base, damage)
            };

            // The event reports the computed damage, not an HP difference measured after
            // TakeDamage.
            DamageReceivedEvent damageEvent = new DamageReceivedEvent(DamageReceivedEventType.TaintingPresence, weakest, damage, weakest.DamageSystem.IsDead(), parts);

            if (state.EventDispatcher != null) {
                state.EventDispatcher.EmitEvent(damageEvent);
            }

        }

    }

}
