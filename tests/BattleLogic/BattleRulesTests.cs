/*
 * Checks the battle rules on a fresh two-human Battle: walking and flying reach, which targets
 * melee and ranged attacks may pick, counter strikes, height and forest damage parts, the magical
 * action's prediction, timed debuffs from crippling shot and lock, and victory. Tests move units
 * and change abilities directly on the live state, then read the results back through the units'
 * own queries. GiveAbility adds an ability to an existing unit by copying a player's first unit
 * definition and passing it to the factory.
 */
using System.Collections.Generic;
using System.Linq;
using BattleExtension.Configuration;
using BattleExtension.Enumerations;
using BattleLogic;
using BattleLogic.Abilities;
using BattleLogic.Actions;
using BattleLogic.Coordinates;
using BattleLogic.Tiles;
using BattleLogic.Units;
using Xunit;

namespace Tests.BattleLogic
{
    // The board (tests/BattleLogic/Data/map.json): 7 x 5 plain tiles; in the middle column a forest (3,1),
    // a hole (3,2) and a swamp (3,3); a hill two levels high at (1,4). Red stands at (0,1) (0,3) (1,2), blue at (6,1) (6,3).
    [Collection("Battle")]
    public class BattleRulesTests
    {
        /// <summary>
        /// xUnit creates a new class instance for each test, so every test starts from the
        /// untouched board.
        /// </summary>
        private readonly Battle battle = new Battle(PlayerTypes.Human, PlayerTypes.Human);
        private Board Board { get { return battle.State.Board; } }

        [Fact]
        public void WalkingReachHonoursMovementPointsUnitsTerrainAndZonesOfControl()
        {
            var swordsman = battle.UnitAt(0, 1);
            var reach = swordsman.ReachableTiles(Board).ToList();
            // Without a limit the swordsman reaches only tiles 1 to 3 hexes away, and the forest
            // at (3,1) is among them, so forest does not bar entry.
            Assert.All(reach, tile => Assert.InRange(HexMath.Distance(swordsman.CurrentTile, tile), 1, 3));
            Assert.Contains(Board.TileAt(3, 1), reach);

            var farReach = swordsman.ReachableTiles(Board, 10).ToList();
            // Even with 10 points, the friendly tile (0,3), the enemy at (6,1), the hole and the
            // two-level hill stay out of reach.
            Assert.DoesNotContain(Board.TileAt(0, 3), farReach);
            Assert.DoesNotContain(Board.TileAt(6, 1), farReach);
            Assert.DoesNotContain(Board.TileAt(3, 2), farReach);
            Assert.DoesNotContain(Board.TileAt(1, 4), farReach);

            var guard = battle.UnitAt(6, 1);
            GiveAbility(guard, 1, abilities => abilities.BattlefieldControl = new AbilityDefinition(AbilityTypes.BattlefieldControl));
            guard.Move(Board.TileAt(5, 1), Board);

            var reachedFrom = new Dictionary<ITile, ITile>();
            // Start fills reachedFrom by mapping each reached tile to the tile it was entered
            // from, so the values are the tiles from which movement carried on.
            swordsman.MovementStrategy.Start(swordsman.CurrentTile, 10, Board, reachedFrom);
            Assert.Contains(Board.TileAt(3, 3), reachedFrom.Keys);
            // The swamp is reached but is never a predecessor: entering it ends the move.
            Assert.DoesNotContain(Board.TileAt(3, 3), reachedFrom.Values);
            var controlled = guard.CurrentTile.ConnectedNeighbors().Where(t => t.IsEmpty(Board)).ToList();
            // In the same way, no empty neighbour of the guard, which now has battlefield control,
            // leads any further.
            Assert.All(controlled, tile => Assert.DoesNotContain(tile, reachedFrom.Values));
            Assert.Contains(Board.TileAt(4, 1), reachedFrom.Keys);
            // (4,1) is still entered, but (6,1), which the guard's move emptied, is never reached.
            Assert.DoesNotContain(Board.TileAt(6, 1), reachedFrom.Keys);
        }

        [Fact]
        public void FlyingReachPassesOverHeight()
        {
            var swordsman = battle.UnitAt(0, 3);
            // Swapping the movement strategy makes the unit fly; with 2 points it lands on the
            // hill but not on (1,2), where the red bowmen stand.
            swordsman.MovementStrategy = new MovementBFSFlyingIgnoringCurrentTile(swordsman);

            var reach = swordsman.ReachableTiles(Board, 2).ToList();

            Assert.Contains(Board.TileAt(1, 4), reach);
            Assert.DoesNotContain(Board.TileAt(1, 2), reach);
        }

        [Fact]
        public void MeleeStrikesNeighboursRangedShootsInRangeButNotWithAnEnemyAlongside()
        {
            var swordsman = battle.UnitAt(0, 1);
            var bowmen = battle.UnitAt(1, 2);
            var enemySwordsman = battle.UnitAt(6, 1);
            var enemyBowmen = battle.UnitAt(6, 3);
            enemySwordsman.Move(Board.TileAt(2, 2), Board);
            enemyBowmen.Move(Board.TileAt(4, 3), Board);

            // At (0,1) the swordsman has no enemy alongside and so no targets, while the bowmen
            // can pick both enemies, listed by ascending X.
            Assert.Empty(Targets(swordsman));
            Assert.Equal(new[] { enemySwordsman, enemyBowmen }, Targets(bowmen).OrderBy(u => u.CurrentTile.X));

            // Exactly one invalid cast appears among the non-castable abilities: the distant enemy
            // bowmen, refused as RangeInMelee while the enemy swordsman stands at (2,2).
            var invalid = bowmen.NonCastableAbilities.SelectMany(a => a.InvalidCastsFrom(bowmen.CurrentTile, Board)).ToList();
            Assert.Equal(InvalidActionType.RangeInMelee, invalid.Single().Reason);
            Assert.Equal(enemyBowmen.CurrentTile, invalid.Single().Target);

            swordsman.Move(Board.TileAt(1, 1), Board);
            // Once moved to (1,1), the swordsman can strike only the enemy at (2,2).
            Assert.Equal(new[] { enemySwordsman }, Targets(swordsman));
        }

        [Fact]
        public void AttackedUnitWithCounterShockStrikesBack()
        {
            var attacker = battle.UnitAt(0, 1);
            var defender = battle.UnitAt(6, 1);
            GiveAbility(defender, 1, abilities => abilities.CounterShock = new CounterShockDefinition(0.5, 1, 1));
            defender.Move(Board.TileAt(1, 1), Board);
            var hpBefore = attacker.HP;

            var attack = attacker.Abilities.OfType<AttackAbility>().Single();
            // The attack runs through HeroGameRunner.ExecutePlayerAction against the counter-shock
            // defender placed beside the attacker; afterwards the attacker's own HP is expected to
            // have dropped.
            new HeroGameRunner(battle.Game).ExecutePlayerAction(attack.BuildActionTo(attacker.CurrentTile, new[] { defender.CurrentTile }, Board));

            Assert.True(attacker.HP < hpBefore);
        }

        [Fact]
        public void HeightAndForestChangeTheDamage()
        {
            var bowmen = battle.UnitAt(1, 2);
            var target = battle.UnitAt(6, 1);
            target.Move(Board.TileAt(2, 4), Board);
            // Both predictions target the unit on (2,4), once from the plain (1,3) and once from
            // the hill (1,4); the hill adds a positive Height part and raises the minimum.
            var onPlain = bowmen.PhysicalDamagePrediction(target, Board.TileAt(1, 3));
            var onHill = bowmen.PhysicalDamagePrediction(target, Board.TileAt(1, 4));
            Assert.Contains(onHill.MinDamageParts, part => part.Type == DamagePartType.Height && part.Amount > 0);
            Assert.True(onHill.Min > onPlain.Min);

            target.Move(Board.TileAt(3, 1), Board);
            // With the target in the forest, the prediction holds a negative Absorbed part.
            var inForest = bowmen.PhysicalDamagePrediction(target, bowmen.CurrentTile);
            Assert.Contains(inForest.MinDamageParts, part => part.Type == DamagePartType.Absorbed && part.Amount < 0);
        }

        [Fact]
        public void AMagicalAttacksPredictionIsMagicalWithItsMultiplier()
        {
            var attacker = battle.UnitAt(0, 1);
            var target = battle.UnitAt(6, 1);
            // The action's prediction must carry the Magical type and equal a direct magical
            // prediction with bonus 0 and pre-multiplier 2.
            var prediction = new MagicalAttackAction(attacker, target, 0, 2).MyDamagePrediction(attacker.CurrentTile);
            var magical = attacker.MagicalDamagePrediction(target, attacker.CurrentTile, target.CurrentTile, 0, 2);

            Assert.Equal(DamageType.Magical, prediction.DamageType);
            Assert.Equal(magical.Min, prediction.Min);
            Assert.Equal(magical.Max, prediction.Max);
        }

        [Fact]
        public void CripplingShotSlowsTheTargetForItsTurns()
        {
            var bowmen = battle.UnitAt(1, 2);
            var target = battle.UnitAt(6, 1);
            GiveAbility(bowmen, 0, abilities => abilities.CripplingShot = new CripplingShotDefinition(1.0, 1, 1));
            target.Move(Board.TileAt(3, 1), Board);
            var shot = bowmen.Abilities.OfType<CripplingShotAbility>().Single();

            // Applied straight to the state, the shot cuts the target's Movement to 1 and marks
            // the ability used.
            shot.BuildActionTo(bowmen.CurrentTile, new[] { target.CurrentTile }, Board).Apply(battle.State);
            Assert.Equal(1, target.UnitStats.Movement);
            Assert.True(shot.Used);

            // After three player changes Movement is back at 3, so the slow has run out.
            for (var i = 0; i < 3; i++)
            {
                battle.State.NextPlayer();
            }
            Assert.Equal(3, target.UnitStats.Movement);
        }

        [Fact]
        public void LockFromTheArmyJsonHoldsBothUnitsAndWeakensTheTargetForItsTurns()
        {
            var locker = battle.UnitAt(6, 1);
            var target = battle.UnitAt(0, 1);
            var bowmen = battle.UnitAt(1, 2);
            locker.Move(Board.TileAt(1, 1), Board);
            // The lock comes from the blue unit's army definition with a damage multiplier of 1.5;
            // the bowmen's prediction taken before the lock is the baseline.
            var lockAbility = locker.Abilities.OfType<LockAbility>().Single();
            Assert.Equal(1.5, lockAbility.DamageMultiplier);
            var before = bowmen.PhysicalDamagePrediction(target, bowmen.CurrentTile);

            lockAbility.BuildActionTo(locker.CurrentTile, new[] { target.CurrentTile }, Board).Apply(battle.State);
            // Once locked, both units have Movement 0, the target can't be relocated, and the
            // bowmen's minimum damage against it rises.
            Assert.Equal(0, target.UnitStats.Movement);
            Assert.Equal(0, locker.UnitStats.Movement);
            Assert.False(target.CanBeRelocated);
            Assert.True(bowmen.PhysicalDamagePrediction(target, bowmen.CurrentTile).Min > before.Min);

            // Three player changes later, both Movement values are back at 3 and the target can be
            // moved again.
            for (var i = 0; i < 3; i++)
            {
                battle.State.NextPlayer();
            }
            Assert.Equal(3, target.UnitStats.Movement);
            Assert.Equal(3, locker.UnitStats.Movement);
            Assert.True(target.CanBeRelocated);
        }

        [Fact]
        public void LastSideWithUnitsWinsAndSurrenderLoses()
        {
            var red = battle.State.Players[0];
            var blue = battle.State.Players[1];
            Assert.Null(battle.Game.Winner());

            // ToList takes a snapshot of blue's units before each one takes damage equal to its
            // HP.
            foreach (var unit in blue.Units.OfType<BaseUnit>().ToList())
            {
                unit.TakeDamage(unit.HP);
            }
            Assert.Same(red, battle.Game.Winner());

            // Surrender is checked on a second battle, since blue has already lost this one.
            var other = new Battle(PlayerTypes.Human, PlayerTypes.Human);
            var otherBlue = other.State.Players[1];
            new SurrenderAction(other.State.Players[0]).Apply(other.State);
            Assert.Same(otherBlue, other.Game.Winner());
        }

        private List<BaseUnit> Targets(BaseUnit unit)
        {
            // Keeps the units among the valid cast tiles of the unit's single attack ability.
            return unit.Abilities.OfType<AttackAbility>().Single().ValidCastTiles(unit.CurrentTile, Board).OfType<BaseUnit>().ToList();
        }

        private void GiveAbility(BaseUnit unit, int player, System.Action<AbilitiesDefinition> add)
        {
            // Copies the stats and abilities of the chosen player's first unit definition, lets
            // the callback add an ability, then has the factory attach the abilities to the unit;
            // the cast throws InvalidCastException for a unit that isn't SimpleRanged.
            var definition = battle.Definition.Players.ElementAt(player).Units.First().BattleDefinition;
            var stats = new BattleExtension.Configuration.UnitStats(definition);
            stats.Abilities = new AbilitiesDefinition(definition.Abilities);
            add((AbilitiesDefinition)stats.Abilities);
            battle.Factory.addAbilities((SimpleRanged)unit, stats, battle.State, battle.Definition.BattleConfig);
        }
    }
}
