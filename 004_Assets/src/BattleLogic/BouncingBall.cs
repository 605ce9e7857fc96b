using System;
using System.Collections.Generic;
using HeroLinq;

using BattleLogic.Coordinates;
using BattleLogic.Tiles;
using BattleLogic.Units;
using BattleLogic.Actions;

namespace BattleLogic
{
    /// <summary>
    /// Raised when a game model rule is broken, such as adding the same unit twice or passing a
    /// zero defense value.
    /// </summary>
    public class HeroGameModelException : Exception
    {
        public HeroGameModelException(string msg)
            : base(msg)
        {
        }
    }
}

/// Defines a root player class that contains shared logic
namespace BattleLogic
{
    using BattleLogic.Actions;
    using BattleLogic.Coordinates;
    using BattleLogic.Players;
    using BattleLogic.Units;

    /// <summary>
    /// An AI player Interface
    /// </summary>
    public abstract class RandomizablePlayer : BaseHeroPlayer, IRandomizable
    {
        public abstract void SetSeed(int seed);
    }

    /// <summary>
    /// A BaseHeroPlayer is a model player that can play Hero Games
    /// Human and AI Players should extend BaseHeroPlayer
    /// </summary>
    public class BaseHeroPlayer
    {
        public BaseHeroPlayer(List<TileObject> units)
        {
            // The list is kept, not copied, so later changes the caller makes to it show up in
            // Units.
            Units = units;
        }

        public BaseHeroPlayer() : this(new List<TileObject>()) { }

        /// <summary>
        /// Gets the Units that the player has.
        /// </summary>
        public List<TileObject> Units
        {
            get;
            private set;
        }

        /// <summary>
        /// Adds a new unit to the player's army
        /// </summary>
        public void AddUnit(TileObject unit)
        {
            // Contains uses the unit's equality, so an equal unit counts as a duplicate as well.
            if (Units.Contains(unit))
            {
                throw new HeroGameModelException(
                    "Player can only have one copy of a particular Unit");
            }

            Units.Add(unit);
        }

        /// <summary>
        /// Removes a unit from the player's army
        /// </summary>
        public void RemoveUnit(TileObject unit)
        {
            // Removing a unit the player does not own does nothing.
            Units.Remove(unit);
        }

        public IEnumerable<TileObject> UnusedUnits()
        {
            // Evaluated lazily, so the result reflects each unit's turn state at the time of
            // enumeration.
            return Units.Where(unit => !unit.IsTurnOver());
        }

        /// <summary>
        /// Returns a list of all possible player actions in the current gamestate.
        /// </summary>
        /// <returns>
        /// A list of actions.
        /// </returns>
        public virtual IEnumerable<TileObjectAction> Actions(Board board)
        {
            // Only units whose turn is not over contribute actions, and the result is lazy like
            // UnusedUnits.
            return UnusedUnits().SelectMany(unit => unit.Actions(board));
        }

        /// <summary>
        /// Informs the player that her turn is over
        /// </summary>
        public virtual void TurnOver()
        {
            foreach (var unit in this.Units)
            {
                unit.TurnOver();
            }
        }

        /// <summary>
        /// Informs the player that a new turn begins
        /// </summary>
        public virtual void NewTurn()
        {
            foreach (var unit in this.Units)
            {
                unit.NewTurn();
            }
        }

        /// <summary>
        /// Plays a step of the battle
        /// </summary>
        public virtual IEnumerable<PlayerAction> PlayStep(HeroBattleState battle)
        {
            // The default PlayStep and Play each call the other, so a subclass must override at
            // least one of them.
            yield return this.Play(battle);
        }

        public PlayerAction Surrender()
        {
            return new SurrenderAction(this);
        }

        /// <summary>
        /// Plays a turn of the battle
        /// </summary>
        public virtual PlayerAction Play(HeroBattleState battle)
        {
            // Last runs the whole step sequence and returns only the final action.
            return this.PlayStep(battle).Last();
        }
    }
}

namespace BattleLogic
{
    using BattleLogic.Actions;
    using BattleLogic.Tiles;
    using BattleLogic.Units;

/// <summary>
/// Boilerplate class for the central game logic
/// To implement a game scenario, derive Game from BaseHeroGame
/// </summary>
    public abstract class BaseHeroGame
    {
        protected HeroBattleState currentState;

        public abstract BaseHeroPlayer Winner();

        /// <summary>
        /// Initializes a new instance of the <see cref="BaseHeroGame" /> class.
        /// Note that the players and turn system will be set externally
        /// </summary>
        public BaseHeroGame(HeroBattleState state)
        {
            currentState = state;
        }

        /// <summary>
        /// Returns the participating players
        /// </summary>
        public IEnumerable<BaseHeroPlayer> Players()
        {
            // Read from the current state on each call, so a replaced state shows its own players.
            return currentState.Players;
        }

        /// <summary>
        /// Returns the turn system.
        /// </summary>
        public HeroBattleState TurnSystem()
        {
            // The state object also serves as the turn system, so this returns the same object as
            // CurrentState.
            return CurrentState();
        }

        /// <summary>
        /// Returns the current state, always synchronized with the turn system.
        /// </summary>
        public HeroBattleState CurrentState()
        {
            return currentState;
        }
    }
}

namespace BattleLogic
{
    public class KillThemAllHeroGame : BaseHeroGame
    {
        public KillThemAllHeroGame(HeroBattleState state)
            : base(state)
        {
            this.currentState = state;
        }

        /// <see cref="BaseHeroGame.Winner" />
        public override BaseHeroPlayer Winner()
        {
            // Players with no units left count as eliminated.
            IEnumerable<BaseHeroPlayer> playersWithUnits = Players().Where(
                player => player.Units.Count >= 1);
            switch (playersWithUnits.Count())
            {
                // If every player is eliminated at once, the player whose turn it is wins.
                case 0:
                    return this.TurnSystem().CurrentPlayer();
                case 1:
                    return playersWithUnits.First();
                default:
                    // Two or more players still have units, so the battle is undecided and null is
                    // returned.
                    return null;
            }
        }
    }
}

namespace BattleLogic
{
    using BattleLogic.Players;
    using BattleLogic.Units;
    using HeroLinq;

    /// <summary>
    /// A game that is won when a certain unit has not died during a number of turns.
    /// </summary>
    public class ProtectUnit : KillThemAllHeroGame
    {
        public ProtectUnit(HeroBattleState state, string unitName, int turns)
            : base(state)
        {
            ProtegeeName = unitName;
            TurnsToSurvive = turns;
        }

        /// <summary>
        /// Gets or sets the Protegee's name.
        /// </summary>
        public string ProtegeeName
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the number of turns the Protegee has to survive.
        /// </summary>
        public int TurnsToSurvive
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the Protegee unit
        /// </summary>
        public SimpleMelee Protegee()
        {
            IEnumerable<TileObject> allUnits = CurrentState().Players.SelectMany(player => player.Units);
            // Only SimpleMelee units are searched, across all players. The first one with a
            // matching name is taken, or null if none matches.
            return allUnits.OfType<SimpleMelee>().Where(unit => unit.Name == ProtegeeName).FirstOrDefault();
        }

        /// <see cref="BaseHeroGame.Winner" />
        public override BaseHeroPlayer Winner()
        {
            SimpleMelee protegee = Protegee();
            // A missing or dead protegee hands the game to the second player below.
            if (protegee != null && !protegee.DamageSystem.IsDead())
            {
                // Surviving up to TurnsToSurvive wins for the protegee's owner. Before that, the
                // elimination rules still apply.
                if (CurrentState().CurrentTurn() >= TurnsToSurvive)
                {
                    return protegee.Owner;
                }
                return base.Winner();
            }
            // Needs at least two players, since First throws on an empty sequence.
            return Players().Skip(1).First();
        }
    }
}

namespace BattleLogic
{
    using System;

    using BattleLogic.Coordinates;
    using BattleLogic.Tiles;

    /// <summary>
    /// Structure for the hexagonal tiles.\n
    /// </summary>
    public class PositionsContainer : Immutable
    {
        public PositionsContainer(int width, int height, int offset = 0)
        {
            // The first index runs over width and the second over height. Every tile receives the
            // shared array.
            this.Positions = new ITile[width, height];
            for (int y = 0; y < width; y++)
            {
                for (int x = 0; x < height; x++)
                {
                    Positions[y, x] = new Tile(Positions, y, x, offset);
                }
            }
        }

        /// <summary>
        /// Same layout as above, with each tile created by the factory.
        /// </summary>
        public PositionsContainer(int width, int height, ITileFactory tileFactory, int offset = 0)
        {
            this.Positions = new ITile[width, height];
            for (int y = 0; y < width; y++)
            {
                for (int x = 0; x < height; x++)
                {
                    Positions[y, x] = tileFactory.GetTile(Positions, y, x, offset);
                }
            }
        }

        public ITile[,] Positions { get; private set; }
    }
}
