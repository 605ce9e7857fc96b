/*
 * Scores candidate player actions that use abilities so that a fitness-based selection rule can
 * rank them. Filter narrows the candidates to ability actions that are not moves to an item.
 * Fitness unwraps either a bare ability action, which is evaluated from the caster's current tile,
 * or a two-step move-then-ability sequence, which is evaluated from the move's destination. Both
 * cases go to AbilityActionFitness, which picks a per-ability scorer by the ability's runtime
 * type. Each scorer returns a score or null, and a null result or an unlisted ability becomes the
 * shared -100 score.
 */
using System.Collections.Generic;
using BattleLogic.Actions;
using BattleLogic.Tiles;
using BattleLogic.Coordinates;
using BattleLogic.Effects;
using BattleLogic.Abilities;
using BattleLogic.Units;
using HeroLinq;

namespace BattleLogic.Players
{
    /// <summary>
    /// Fitness rule for ability actions. Apart from the static exclusion list below it keeps no
    /// state, so each call depends only on the action and the battle state it is given.
    /// </summary>
    public class AbilitiesRule : FitnessSelectionRule
    {
        /// <summary>
        /// Damage part types that MonsterSlayerFitness ignores when it decides whether the ability
        /// adds damage of its own. A prediction is scored only if at least one part with a type
        /// outside this list remains. The list is static, so every instance of the rule shares it.
        /// </summary>
        private static List<DamagePartType> MonsterSlayerExcludeParts = new List<DamagePartType>
        {
            DamagePartType.Absorbed,
            DamagePartType.Base,
            DamagePartType.Capped,
            DamagePartType.Critical,
            DamagePartType.Decimate,
            DamagePartType.Lightning,
            DamagePartType.Rush,
        };

        /// <summary>
        /// Restricts the candidates that this rule will later score through Fitness.
        /// </summary>
        public override IEnumerable<PlayerAction> Filter(IEnumerable<PlayerAction> actions, HeroBattleState state)
        {
            // Keeps ability actions and drops those that are moves to an item, so every action
            // Fitness receives from this filter involves casting an ability.
            return actions.Where(action => action.IsAbilityAction() && !action.IsMoveToItem());
        }

        public override float? Fitness(PlayerAction action, HeroBattleState state)
        {
            // Only two shapes are scored: a SequenceAction of exactly two steps whose first step
            // is a MoveAction, and a bare AbilityAction. Any other sequence shape throws, and any
            // other action type scores 0.
            if (action is SequenceAction)
            {
                var seq = action as SequenceAction;
                // A sequence of any length other than two is treated as unknown and throws
                // HeroGameModelException with the action's text.
                if (seq.Actions.Length == 2)
                {
                    if (seq.Actions[0] is MoveAction)
                    {
                        float fitness = 0;
                        // The second step is expected to be an AbilityAction. It is cast with 'as'
                        // and passed on as that type.
                        var abilityAction = seq.Actions[1];
                        var movement = seq.Actions[0] as MoveAction;
                        // The destination of the move is passed as castedFrom, so the ability is
                        // judged from where the unit will stand after moving rather than from
                        // where it stands now.
                        fitness = AbilityActionFitness(abilityAction as AbilityAction, movement.To, state);
                        return fitness;
                    }
                    else
                    {
                        throw new HeroGameModelException("Unknown fitness for action: '" + action + "'");
                    }
                }
                else
                {
                    throw new HeroGameModelException("Unknown fitness for action: '" + action + "'");
                }
            }
            else if (action is AbilityAction)
            {
                var abilityAction = action as AbilityAction;
                // With no move first, the cast is evaluated from the source unit's current tile.
                float fitness = AbilityActionFitness(action as AbilityAction, abilityAction.Source.CurrentTile, state);
                return fitness;
            }

            // Non-ability actions get a neutral 0, which ranks above the -100 that
            // AbilityActionFitness gives ability actions it cannot score.
            return 0;
        }

        /// <summary>
        /// Expects sub-action 0 to be the attack and sub-action 1 to be the move that pushes a
        /// unit. It compares the terrain advantage the pushed unit loses with the advantage the
        /// attacker would gain by taking the vacated tile. A positive gain is scored by the
        /// attacker's benefit on the vacated tile, not by the delta itself.
        /// </summary>
        private float? PushBackFitness(AbilityAction action, ITile castedFrom, Board board)
        {
            var move = action.Action.Actions[1] as MoveAction;
            var attack = action.Action.Actions[0] as AttackAction;

            // The pushed unit's advantage is weighed against this damage, predicted from the tile
            // the ability is cast from.
            var damage = attack.MyDamagePrediction(castedFrom).ExpectedValue();
            var attackedFrom = move.Source.CurrentTile;
            var moveTo = move.To;

            // Pushing an environment unit is never scored, so the dispatcher falls through to
            // -100.
            if (attack.Target is EnvironmentUnit)
            {
                return null;
            }

            var advantageFrom = TerrainHelpers.TerrainAdvantage(attackedFrom, moveTo, board, attack.Target, damage);
            // Advantage the attacker gains by moving from castedFrom onto the tile the pushed unit
            // leaves, computed with zero damage.
            var advantageTo = TerrainHelpers.TerrainAdvantage(castedFrom, attackedFrom, board, attack.Attacker, 0);
            var delta = advantageTo - advantageFrom;
            var position = TerrainHelpers.BenefitOfPosition(attackedFrom, board, attack.Attacker, 0);

            // The push is worth casting only when the attacker's gain exceeds the pushed unit's
            // loss. For example, with advantageTo 6 and advantageFrom 4 the delta is 2, and the
            // benefit of the vacated tile is returned.
            if (delta > 0)
            {
                return position;
            }

            return null;
        }

        /// <summary>
        /// Every sub-action must be an AddFireEffectAction, because the foreach casts each one
        /// explicitly and any other type throws. It counts the friendly units and the
        /// not-yet-burning enemy units on the tiles that would be set on fire.
        /// </summary>
        private float? RainOfFireFitness(AbilityAction action, ITile castedFrom, Board board)
        {
            var enemies = 0;
            var friends = 0;
            var player = action.Source.Owner;

            foreach (AddFireEffectAction act in action.Action.Actions)
            {
                var unit = act.To.GetContent(board);
                // A unit counts as already burning when any terrain effect on its tile is a
                // FireEffect. A null unit is never burning.
                var isOnFire = unit != null && unit.CurrentTile.TerrainEffects(board).Aggregate(false, (found, effect) => found || effect is FireEffect);
                // Own units count as friends whether or not they burn. An enemy counts only if it
                // is not an environment unit and is not already on fire. Environment units and
                // burning enemies add to neither count.
                if (unit != null && unit.Owner == player)
                {
                    friends++;
                }
                else if (unit != null && unit.Owner != player && !(unit is EnvironmentUnit) && !isOnFire)
                {
                    enemies++;
                }

            }
            // The score is the enemy surplus, and only when at least two enemies are hit and they
            // outnumber the friends. For example, 3 enemies and 1 friend give 2, while 2 enemies
            // and 2 friends keep -100. A failing case returns -100 as a value rather than null,
            // which matches the dispatcher default.
            var fitness = -100.0f;
            if (enemies > 1)
            {
                if (enemies > friends)
                {
                    fitness = enemies - friends;
                }
            }

            return fitness;
        }

        /// <summary>
        /// Expects sub-action 0 to be the swap and sub-action 1 to be the follow-up attack. It
        /// scores the swap only when the dancer's benefit on the tile it swaps into beats the
        /// defender's benefit on the dancer's starting tile.
        /// </summary>
        private float? LanceDanceFitness(AbilityAction action, ITile castedFrom, Board board)
        {
            var swap = action.Action.Actions[0] as SwapAction;
            var attack = action.Action.Actions[1] as AttackAction;

            if (attack.Target is EnvironmentUnit)
            {
                return null;
            }

            var swapTo = swap.With.CurrentTile;
            var swapFrom = swap.Source.CurrentTile;
            // Damage is predicted as if attacking from the swapped-into tile, which is the
            // position after the swap. It is then used to weigh the defender's positions.
            var defense = attack.MyDamagePrediction(swapTo).ExpectedValue();
            var attacker = attack.Source;
            var defender = attack.Target;

            float rootedPos = TerrainHelpers.BenefitOfPosition(swapFrom, board, defender, defense);
            float dancerPos = TerrainHelpers.BenefitOfPosition(swapTo, board, attacker as BaseUnit, 0);
            if (dancerPos > rootedPos)
            {
                // The returned score is the defender's benefit on the swapped-into tile, not the
                // difference between the two positions.
                return TerrainHelpers.BenefitOfPosition(swapTo, board, defender, defense);
            }

            return null;
        }

        /// <summary>
        /// Scores a crippling attack by the target's class plus the attacker's positional benefit
        /// at castedFrom. For example, a Mage target with a position benefit of 5 scores 55.
        /// Targets that are already slowed are skipped.
        /// </summary>
        private float? CripplingShotFitness(AbilityAction action, ITile castedFrom, Board board)
        {
            var attack = action.Action.Actions[0] as AttackAction;

            if (attack.Target is EnvironmentUnit)
            {
                return null;
            }

            // Class weights: Mage 50, LightCavalry 40, every other class 30.
            var attackedValue = 0;
            if (attack.Target.DamageSystem.Class == UnitClass.Mage)
            {
                attackedValue = 50;
            }
            else if (attack.Target.DamageSystem.Class == UnitClass.LightCavalry)
            {
                attackedValue = 40;
            }
            else
            {
                attackedValue = 30;
            }

            var attacker = attack.Source;
            var position = TerrainHelpers.BenefitOfPosition(castedFrom, board, attacker as BaseUnit, 0);

            // A movement range below 2 is treated as already crippled. A target standing on a tile
            // that hinders it is also skipped, because crippling it would add little.
            var isAlreadyCrippled = attack.Target.MovementRange < 2;
            var tile = attack.Target.CurrentTile;
            var isHindered = ITileHelpers.AffectedTile(tile, board).Hinders(attack.Target);

            if (isAlreadyCrippled || isHindered)
            {
                return null;
            }

            return attackedValue + position;
        }

        /// <summary>
        /// Sums the expected minimum damage the whirlwind would deal to every unit it predicts for.
        /// It then subtracts the damage that lands on the player's own units or on allied
        /// environment units. The cast is scored only if enemy hits outnumber those friendly hits
        /// and there is more than one enemy hit.
        /// </summary>
        private float? FuriousWhirlwindFitness(AbilityAction action, ITile castedFrom, Board board)
        {
            var fury = action.Ability as FuriousWhirlwindAbility;
            var damages = fury.AllMinDamagePredictionsOn(castedFrom, board);
            var sum = damages.Select(keyValue => keyValue.Value.ExpectedValue()).Sum();
            var multiAttacks = 0;
            var environmentHits = 0;
            for (var i = 0; i < action.Action.Actions.Length; i++)
            {
                // Sub-actions that are not NoCritsPhysicalAttackAction are ignored by both counts.
                var act = action.Action.Actions[i] as NoCritsPhysicalAttackAction;
                var target = act != null ? act.Target as EnvironmentUnit : null;

                // A hit counts as friendly when its target is an environment unit allied with the
                // acting player or a unit that player owns. A non-allied environment unit counts
                // as an enemy hit.
                if (act != null && ((target != null && target.Ally == action.Player) || act.Target.Owner == action.Player))
                {
                    sum -= act.MyDamagePrediction(castedFrom).ExpectedValue();
                    environmentHits++;
                }
                else if (act != null)
                {
                    multiAttacks++;
                }
            }

            if (multiAttacks > environmentHits && multiAttacks > 1)
            {
                // The net damage is floored at 1 before it is scaled by 10. For example, 30 total
                // minus 8 friendly gives 220, while friendly damage that outweighs the total still
                // yields 10.
                var value = System.Math.Max(1, sum) * 10;
                return (float)value;
            }

            return null;
        }

        /// <summary>
        /// Scores MonsterSlayer by its full expected damage on the target tile's unit. It does so
        /// only if the prediction exists and contains at least one damage part outside the
        /// exclusion list.
        /// </summary>
        private float? MonsterSlayerFitness(AbilityAction action, ITile castedFrom, Board board)
        {
            var ability = action.Ability as MonsterSlayerAbility;
            var target = action.Target.GetContent(board) as BaseUnit;
            var prediction = ability.DamagePrediction(castedFrom, target, board);
            if (prediction != null)
            {
                var parts = prediction.MinDamageParts.Where(p => !MonsterSlayerExcludeParts.Contains(p.Type));
                if (parts.Count() > 0)
                {
                    // If the target has ProtectedFlanks and the caster does not, and the only
                    // remaining parts are of type ProtectedFlanks, the cast is not scored.
                    var hasProtectedFlanks = target.PassiveAbilities.Find(ab => ab is ProtectedFlanksAbility) != null;
                    var hasProtectedFlanks2 = action.Ability.Owner.PassiveAbilities.Find(ab => ab is ProtectedFlanksAbility) != null;

                    if (hasProtectedFlanks && !hasProtectedFlanks2)
                    {
                        if (parts.Where(p => p.Type != DamagePartType.ProtectedFlanks).Count() == 0)
                        {
                            return null;
                        }
                    }

                    // The kept parts only gate the decision. The returned value is the whole
                    // prediction's expected value, including the excluded parts.
                    return prediction.ExpectedValue();
                }
            }

            return null;
        }

        /// <summary>
        /// Like the whirlwind scorer, it sums the predicted damage and subtracts hits on
        /// environment units. Here, however, every environment hit is subtracted without being
        /// counted, and own units are not told apart from enemies.
        /// </summary>
        private float? NovaFitness(AbilityAction action, ITile castedFrom, Board board)
        {
            var nova = action.Ability as Nova;
            var damages = nova.AllMinDamagePredictionsOn(castedFrom, board);
            var sum = damages.Select(keyValue => keyValue.Value.ExpectedValue()).Sum();
            var multiAttacks = 0;
            for (var i = 0; i < action.Action.Actions.Length; i++)
            {
                // Only NoCritsMagicalAttackAction sub-actions are considered. Other sub-action
                // types are skipped.
                var act = action.Action.Actions[i] as NoCritsMagicalAttackAction;
                if (act != null && act.Target is EnvironmentUnit)
                {
                    sum -= act.MyDamagePrediction(castedFrom).ExpectedValue();
                }
                else if (act != null)
                {
                    multiAttacks++;
                }
            }

            // At least three non-environment hits are needed, and the sum is not floored. For
            // example, three hits of 10 plus an environment hit of 5 give 250, and heavy
            // environment damage can make the score negative.
            if (multiAttacks >= 3)
            {
                var value = sum * 10;
                return (float)value;
            }

            return null;
        }

        /// <summary>
        /// Compares the ability's attack, predicted with the target's current tile, against the
        /// attacker's plain physical attack from castedFrom. It scores the ability only when the
        /// ability's damage is more than 20% higher.
        /// </summary>
        private float? RetributionFitness(AbilityAction action, ITile castedFrom, Board board)
        {
            var act = action.Action.Actions[0] as SpecificAttackAction;
            var retributionDamage = act.MyDamagePrediction(act.Target.CurrentTile).ExpectedValue();
            var standardDamage = act.Attacker.PhysicalDamagePrediction(act.Target, castedFrom).ExpectedValue();

            var environment = act.Target as EnvironmentUnit;
            // An environment unit allied with the attacker's owner is never a worthwhile target.
            if (environment != null && environment.Ally == act.Attacker.Owner)
            {
                return null;
            }

            // For example, standard damage 10 needs retribution damage above 12. A retribution of
            // 13 then returns 130.
            if (retributionDamage > standardDamage * 1.2f)
            {
                var value = retributionDamage * 10;
                return (float)value;
            }

            return null;
        }

        /// <summary>
        /// Adds the DamageMaximizer scores of the first two sub-actions, both expected to be
        /// AttackActions. With fewer than two sub-actions the result is null, and sub-actions after
        /// the second are ignored.
        /// </summary>
        private float? DualShotFitness(AbilityAction action, ITile castedFrom, HeroBattleState state)
        {
            // The shared DamageMaximizer is used through its IAttackFitness interface so that each
            // shot is scored like a normal attack.
            var dominatingAction = DamageMaximizer.Instance as IAttackFitness;

            if (action.Action.Actions.Count() > 1)
            {
                var firstAttack = action.Action.Actions[0] as AttackAction;
                var result = dominatingAction.Apply(firstAttack, castedFrom, state);

                var secondAttack = action.Action.Actions[1] as AttackAction;
                result += dominatingAction.Apply(secondAttack, castedFrom, state);

                return result;
            }

            return null;
        }

        /// <summary>
        /// A first sub-action of exactly type YieldAction, with no subclasses matched, scores 1.
        /// Otherwise the damage of every attack sub-action is summed. Once that sum is positive,
        /// the score depends only on distance.
        /// </summary>
        private float? MortarFitness(AbilityAction action, ITile castedFrom, HeroBattleState state)
        {
            var result = 0.0f;

            if (action.Action.Actions[0].GetType() == typeof(YieldAction))
            {
                return 1;
            }

            foreach (var act in action.Action.Actions)
            {
                var attack = act as AttackAction;

                if (attack != null)
                {
                    var value = DamageMaximizer.Instance.Apply(attack as AttackAction, castedFrom, state);
                    result += value;
                }
            }

            if (result > 0)
            {
                // The score is 20 minus the hex distance from the casting tile to the target, so
                // nearer targets rank higher. A distance of 4 gives 16, and a distance beyond 20
                // gives a negative score.
                var distance = 20 - HexMath.Distance(castedFrom, action.Target);
                return distance;
            }

            return null;
        }

        /// <summary>
        /// Scores a lock on the unit at the target tile when the attacker's position beats the
        /// defender's or the defender stands on a swamp bonus. Source and target must both be
        /// BaseUnits, and the target must not be an environment unit.
        /// </summary>
        private float? LockFitness(AbilityAction action, ITile castedFrom, Board board)
        {
            var ability = action.Ability as LockAbility;
            var attacker = action.Source as BaseUnit;
            var defender = action.Target.GetContent(board) as BaseUnit;

            if (attacker == null || defender == null)
            {
                return null;
            }

            if (defender is EnvironmentUnit)
            {
                return null;
            }

            var predictions = ability.AllMinDamagePredictionsOn(castedFrom, board);
            // The total predicted damage over all affected units is passed as the damage the
            // defender's position is weighed against.
            var damage = predictions.Select(keyValue => keyValue.Value.ExpectedValue()).Sum();
            var attackingLocation = TerrainHelpers.BenefitOfPosition(attacker.CurrentTile, board, attacker, 0);
            var defendingLocation = TerrainHelpers.BenefitOfPosition(defender.CurrentTile, board, defender, damage);

            if (attackingLocation > defendingLocation || defender.CurrentTile.SwampBonus > 0)
            {
                var unitPoints = 0;
                if (defender.DamageSystem.Class == UnitClass.Mage)
                {
                    unitPoints = 10;
                }

                // For example, an attacking location of 3 against a Mage scores 40. Any other
                // class scores 30.
                return attackingLocation * 10 + unitPoints;
            }

            return null;
        }

        /// <summary>
        /// Scores planting the tree on a tile with no fire when at least three neighbouring units
        /// would be healed. The score is 20 plus the caster's positional benefit.
        /// </summary>
        private float? TreeOfHealingFitness(AbilityAction action, ITile castedFrom, HeroBattleState state)
        {
            var ability = action.Ability as TreeOfHealingAbility;
            var player = action.Source as BaseUnit;
            if (player == null)
            {
                return null;
            }

            // Tiles that carry a FireEffect are never used.
            var fire = action.Target.TerrainEffects(state.Board).Any(effect => effect is FireEffect);
            if (fire)
            {
                return null;
            }

            // Neighbours are counted purely by WouldHeal, and no owner check is made here. Tiles
            // whose content is not a BaseUnit are skipped.
            var healing = 0;
            foreach (var target in action.Target.Neighbors())
            {
                var friend = target.GetContent(state.Board) as BaseUnit;
                if (friend != null && ability.WouldHeal(friend))
                {
                    healing++;
                }
            }

            // The benefit is taken on the caster's current tile rather than on castedFrom.
            var position = TerrainHelpers.BenefitOfPosition(player.CurrentTile, state.Board, player, 0);
            if (healing >= 3)
            {
                return 20 + position;
            }

            return null;
        }

        /// <summary>
        /// Devour is scored only while the caster has an active BloodFrenzyAbility passive, and
        /// then by the expected damage to the target.
        /// </summary>
        private float? DevourFitness(AbilityAction action, ITile castedFrom, Board board)
        {
            var ability = action.Ability as DevourAbility;
            var player = action.Source as BaseUnit;
            var target = action.Target.GetContent(board) as BaseUnit;

            if (player == null || target == null)
            {
                return null;
            }

            // If the target is missing from the predictions, an active frenzy still scores -1.
            // That ranks above the -100 default but below any real damage value.
            var health = -1;
            var predictions = ability.AllMinDamagePredictionsOn(castedFrom, board);
            if (predictions.ContainsKey(target))
            {
                health = predictions[target].ExpectedValue();
            }

            var bloodFrenzy = player.PassiveAbilities.FirstOrDefault(ab => ab is BloodFrenzyAbility) as BloodFrenzyAbility;
            if (bloodFrenzy != null && bloodFrenzy.IsActive)
            {
                return health;
            }

            return null;
        }

        /// <summary>
        /// Weighs a slam by the balance of sides around the target, counting the adjacent
        /// attackable tiles plus the attacker's and target's own tiles. It scores 10 when enemies
        /// outnumber friends by at least two, unless the slam would kill the attacker without
        /// killing more enemies than friends.
        /// </summary>
        private float? SlamFitness(AbilityAction action, ITile castedFrom, Board board)
        {
            var ability = action.Ability as SlamAbility;
            var attacker = action.Source as BaseUnit;
            var target = action.Target.GetContent(board) as BaseUnit;

            if (attacker == null || target == null)
            {
                return null;
            }

            var neighbors = ability.GetAdjacentAttackableTiles(target.CurrentTile, board).ToList();
            neighbors.Add(attacker.CurrentTile);
            neighbors.Add(target.CurrentTile);

            // The Owner lookups assume that every collected tile holds content. The attacker's own
            // tile is always counted among the friends.
            var friendNeighbors = neighbors.Where(t => t.GetContent(board).Owner == attacker.Owner).ToList();
            var enemies = neighbors.Where(t => t.GetContent(board).Owner != attacker.Owner).ToList();

            var predictions = ability.AllMinDamagePredictionsOn(castedFrom, board);
            var hitsHim = false;
            var friendPull = 0;
            var enemyPull = 0;
            foreach (var tile in neighbors)
            {
                var unit = tile.GetContent(board) as BaseUnit;
                // A pull is a predicted hit whose expected damage reaches the unit's current HP.
                // Such hits are counted separately for own units and for others, and the
                // attacker's own lethal hit is flagged.
                if (predictions.ContainsKey(unit) && predictions[unit].ExpectedValue() >= unit.DamageSystem.HP())
                {
                    if (unit.Owner == attacker.Owner)
                    {
                        if (unit == attacker)
                        {
                            hitsHim = true;
                        }

                        friendPull++;
                    }
                    else
                    {
                        enemyPull++;
                    }
                }
            }

            // For example, 4 enemy tiles against 2 friendly tiles pass, since 4 is at least 2 + 2.
            // Because the attacker always counts as a friend, at least three enemy tiles are
            // needed.
            if (enemies.Count >= friendNeighbors.Count + 2)
            {
                // If the attacker would die, the slam is rejected unless its enemy kills exceed
                // its friendly kills. For instance, 1 enemy kill against 1 friendly kill is
                // rejected.
                if (hitsHim && enemyPull < friendPull + 1)
                {
                    return null;
                }

                return 10;
            }

            return null;
        }

        /// <summary>
        /// Scores the strike only when it is lethal thanks to crits. That means the non-crit
        /// prediction falls short of the target's HP while the full prediction reaches it.
        /// </summary>
        private float? DeviousStrikeFitness(AbilityAction action, ITile castedFrom, Board board)
        {
            var ability = action.Ability as DeviousStrikeAbility;
            var player = action.Source as BaseUnit;
            var target = action.Target.GetContent(board) as BaseUnit;

            if (player == null || target == null)
            {
                return null;
            }

            var predictions = ability.AllNonCritMinDamagePredictionsOn(castedFrom, board);
            var normalPredictions = ability.AllMinDamagePredictionsOn(castedFrom, board);

            // Both values stay -1 unless the target appears in both prediction sets, and that
            // makes the lethal test fail.
            var normalDamage = -1;
            var critDamage = -1;
            if (predictions.ContainsKey(target) && normalPredictions.ContainsKey(target))
            {
                normalDamage = predictions[target].ExpectedValue();
                critDamage = normalPredictions[target].ExpectedValue();
            }

            var targetHealth = target.DamageSystem.HP();
            // Note that normalDamage holds the non-crit prediction and critDamage holds the full
            // prediction. For example, HP 20, a non-crit prediction of 15 and a full prediction of
            // 24 return 24.
            if (normalDamage < targetHealth && critDamage >= targetHealth)
            {
                return (float)critDamage;
            }

            return null;
        }

        /// <summary>
        /// Applies Weakness only when the target would take a positive amount of standard damage
        /// under 30% of its HP. The score is a priority that depends on the target's class.
        /// </summary>
        private float? WeaknessFitness(AbilityAction action, ITile castedFrom, Board board)
        {
            var ability = action.Ability as WeaknessAbility;
            var player = action.Source as BaseUnit;
            var target = action.Target.GetContent(board) as BaseUnit;

            if (player == null || target == null)
            {
                return null;
            }

            var normalDamage = -1;
            var predictions = ability.AllStandardMinDamagePredictionsOn(castedFrom, board);
            if (predictions.ContainsKey(target))
            {
                normalDamage = predictions[target].ExpectedValue();
            }

            var targetHealth = target.DamageSystem.HP();
            // For example, with HP 100 a standard damage of 25 qualifies, but 30 does not. Zero
            // damage, or -1 for a missing target, is never scored.
            if (normalDamage > 0 && normalDamage < 0.3 * targetHealth)
            {
                switch (target.DamageSystem.Class)
                {
                    case UnitClass.Guardian:
                    {
                        return 60;
                    }

                    case UnitClass.Pike:
                    {
                        return 50;
                    }

                    case UnitClass.LightCavalry:
                    {
                        return 40;
                    }

                    case UnitClass.Archer:
                    {
                        return 30;
                    }

                    case UnitClass.Mage:
                    {
                        return 20;
                    }

                    default:
                    {
                        return 10;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Dispatches on the ability's runtime type, and the first matching 'is' check wins. A
        /// scorer that returns null, or an ability type that is not listed, ends at -100. Mortar,
        /// DualShot and TreeOfHealing receive the whole state, while the other scorers receive only
        /// the board.
        /// </summary>
        public float AbilityActionFitness(AbilityAction action, ITile castedFrom, HeroBattleState state)
        {
            var ability = action.Ability;
            if (ability is PushBack)
            {
                var value = PushBackFitness(action, castedFrom, state.Board);
                if (value.HasValue)
                {
                    return value.Value;
                }
            }
            else if (ability is LanceDance)
            {
                var value = LanceDanceFitness(action, castedFrom, state.Board);
                if (value.HasValue)
                {
                    return value.Value;
                }
            }
            else if (ability is RainOfFire)
            {
                var value = RainOfFireFitness(action, castedFrom, state.Board);
                if (value.HasValue)
                {
                    return value.Value;
                }
            }
            else if (ability is Nova)
            {
                var value = NovaFitness(action, castedFrom, state.Board);
                if (value.HasValue)
                {
                    return value.Value;
                }
            }
            else if (ability is Retribution)
            {
                var value = RetributionFitness(action, castedFrom, state.Board);
                if (value.HasValue)
                {
                    return value.Value;
                }
            }
            else if (ability is MortarAbility)
            {
                var value = MortarFitness(action, castedFrom, state);
                if (value.HasValue)
                {
                    return value.Value;
                }
            }
            else if (ability is DualShot)
            {
                var value = DualShotFitness(action, castedFrom, state);
                if (value.HasValue)
                {
                    return value.Value;
                }
            }
            else if (ability is CripplingShotAbility)
            {
                var value = CripplingShotFitness(action, castedFrom, state.Board);
                if (value.HasValue)
                {
                    return value.Value;
                }
            }
            else if (ability is FuriousWhirlwindAbility)
            {
                var value = FuriousWhirlwindFitness(action, castedFrom, state.Board);
                if (value.HasValue)
                {
                    return value.Value;
                }
            }
            else if (ability is MonsterSlayerAbility)
            {
                var value = MonsterSlayerFitness(action, castedFrom, state.Board);
                if (value.HasValue)
                {
                    return value.Value;
                }
            }
            else if (ability is LockAbility)
            {
                var value = LockFitness(action, castedFrom, state.Board);
                if (value.HasValue)
                {
                    return value.Value;
                }
            }
            else if (ability is TreeOfHealingAbility)
            {
                var value = TreeOfHealingFitness(action, castedFrom, state);
                if (value.HasValue)
                {
                    return value.Value;
                }
            }
            else if (ability is DevourAbility)
            {
                var value = DevourFitness(action, castedFrom, state.Board);
                if (value.HasValue)
                {
                    return value.Value;
                }
            }
            else if (ability is SlamAbility)
            {
                var value = SlamFitness(action, castedFrom, state.Board);
                if (value.HasValue)
                {
                    return value.Value;
                }
            }
            else if (ability is DeviousStrikeAbility)
            {
                var value = DeviousStrikeFitness(action, castedFrom, state.Board);
                if (value.HasValue)
                {
                    return value.Value;
                }
            }
            else if (ability is WeaknessAbility)
            {
                var value = WeaknessFitness(action, castedFrom, state.Board);
                if (value.HasValue)
                {
                    return value.Value;
                }
            }

            // Shared fallback score, so every ability action gets a number, and an unscorable one
            // sorts below any real score.
            return -100.0f;
        }
    }
}
