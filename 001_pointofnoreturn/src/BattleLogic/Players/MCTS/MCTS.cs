/*
 * Monte Carlo tree search player: each node holds a cloned battle state and its candidate moves,
 * and ExploreTree runs select, expand, simulate and backpropagate once. Selection descends by UCT
 * score only through nodes whose every move already has a child; Expand adds the next unexpanded
 * move, a random playout to SimulationMaxDepth scores it, and every node on the path adds the
 * result. PlayStep builds the root on its first call in a turn, explores, picks the best child,
 * and moves Root to it so later calls reuse that subtree. The subclasses differ only in which
 * moves a new node keeps.
 */
using System;
using HeroLinq;
using System.Collections.Generic;
using BattleLogic.Actions;

namespace BattleLogic.Players.MCTS
{
	[Serializable]
	public class UCT {
		public UCT(double explorationParameter) {
			ExplorationParameter = explorationParameter;
		}
		public UCT() : this(Math.Sqrt(2)) { }

		public double ExplorationParameter { get; set; }

		/// <summary>
		/// Example with the default factor √2: wins 3, simulations 5, total 20 gives 0.6 + 1.414 ×
		/// √(ln 20 / 5) ≈ 0.6 + 1.095 ≈ 1.69.
		/// </summary>
		public double Calculate(double wins, int simulations, int totalSimulations) {
			var w = (double) wins;
			var s = (double) simulations;
			var t = (double) totalSimulations;
			var exploitation = w / s;
			var exploration = ExplorationParameter * Math.Sqrt (Math.Log (t) / s);
			return exploitation + exploration;
		}
	}

	public abstract class RandomizablePlayer : BaseHeroPlayer, IRandomizable {
		public abstract void SetSeed (int seed);
	}

	[Serializable]
	public class MCTS : RandomizablePlayer {
		ArrayTree root;
		UCT uct;

		public MCTS() : this(Math.Sqrt(2)) {
		}

		public MCTS (double explorationFactor)
		{
			uct = new UCT (explorationFactor);
			RandomGenerator = new DetRNG (0);
			SimulationsPerPlay = 180;
			SimulationMaxDepth = 30;
		}
		public Random RandomGenerator { get; set; }

		public int SimulationsPerPlay { get; set; }
		public int SimulationMaxDepth { get; set; }

		public override void SetSeed(int seed) {
			RandomGenerator = new DetRNG (seed);
		}

		public ArrayTree Root {
			get {
				if (root == null) {
					throw new HeroGameModelException ("The Root was not Initialized");
				}
				return root;
			}

			set {
				this.root = value;
			}
		}

		public void Initialize(HeroBattleState battleState) {
			var clone = battleState.Clone () as HeroBattleState;
			root = NewNode (clone);
		}

		public int BestChildIndex(ArrayTree tree) {
			var data = tree.Value;
			// Total is the sum over existing children, used as the parent count in UCT; each child
			// here has Total of at least 1, since it was on the backpropagated path when it was
			// made.
			var totalSimulations = tree.Children ().Aggregate (0, (sum, child) => sum + child.Value.Total);
			var bestChildIndex = 0;
			var moves = data.Moves.Length;
			// Only a score strictly above the best so far replaces it, so ties keep the lower
			// index and index 0 is the default.
			var bestSelectionCriteria = 0.0;

			for(int i = 0; i < moves; i++) {
				var child = tree.ChildrenArray[i];
				if (child != null) {
					var childData = child.Value;
					var selectionCriteria = uct.Calculate (childData.Won, childData.Total, totalSimulations);

					if (selectionCriteria > bestSelectionCriteria) {
						bestChildIndex = i;
						bestSelectionCriteria = selectionCriteria;
					
					}
				}
			}
				
			return bestChildIndex;
		}

		public ArrayTree BestChild(ArrayTree tree) {
			if (tree.ChildrenArray.Length > 0) {
				return tree.ChildrenArray [BestChildIndex (tree)];
			}
			return tree;
		}

		// Returns the path chosen and the newly expanded ndoe
		public IList<ArrayTree> TreePolicy(ArrayTree tree) {
			// Path is leaf-first: the new node, if any, sits at index 0 and the root is last;
			// descent happens only once Expand finds every slot filled.
			var newNode = Expand (tree);
			if (newNode == null && tree.ChildrenArray.Length > 0) {
				var child = BestChild (tree);
				var path = TreePolicy (child);
				path.Add (tree);
				return path;
			} else {
				var path = new List<ArrayTree> ();
				path.Add (tree);
				if (newNode != null) {
					path.Insert (0, newNode);
				}
				return path;
			}
		}

		// simulates a game, propagates up into the tree a new value
		public void ExploreTree() {
			var path = TreePolicy (Root);
			var lastNode = path.First ();
			// Scores from the deepest node's state, then every node on the path, root included,
			// counts the result.
			var result = Simulate (lastNode.Value.BattleState);
			Backpropagate (path, result);
		}

		public void Backpropagate(IList<ArrayTree> path, GameResult result) {
			foreach (var tree in path) {
				tree.Value.UpdateStats(result);
			}
		}

		// Expand the tree in the tree policy, create a new node and return it
		public ArrayTree Expand(ArrayTree tree) {
			var children = tree.ChildrenArray;
			// Children are made in move order, one per call, with NextIndex pointing at the first
			// move not yet tried.
			if (tree.NextIndex < children.Length) {
				var nextAction = tree.Value.Moves [tree.NextIndex];
				// The action is bound to a fresh clone via CopyFrom, so the stored node state
				// stays untouched for siblings.
				var movedState = tree.Value.BattleState.Clone() as HeroBattleState;
				var copy = nextAction.CopyFrom(movedState) as TileObjectAction;
				StepExecutorHelper.ExecutePlayerAction (copy, movedState);
				StepExecutorHelper.ChangeTurnIfNeeded (movedState);

				var newNode = NewNode (movedState);
				tree.AddChild (newNode);
				return newNode;
			}
			return null;
		}

		public virtual ArrayTree NewNode(HeroBattleState state) {
			var data = new MCTSData (state);
			var children = new ArrayTree[data.Moves.Length];
			return new ArrayTree(data, children);
		}

		public GameResult Simulate(HeroBattleState battle) {
			var copy = battle.Clone () as HeroBattleState;
			var game = new KillThemAllHeroGame (copy);
			var runner = new RandomRunner (game, RandomGenerator);
			var stepsTaken = runner.Run (SimulationMaxDepth);
			// A playout that took no steps counts as a loss; otherwise a win is recorded only when
			// the winner is the first player in the copy.
			if (stepsTaken == 0) {
				return new GameResult (false, stepsTaken);
			}
			var winner = game.Winner ();
			var player0 = copy.Players.First ();
			if (winner == player0) {
				return new GameResult (true, stepsTaken);
			}
			return new GameResult (false, stepsTaken);
		}

		string TreeToString(ArrayTree tree) {
			var repr = "";
			for (int i = 0; i < tree.Value.Moves.Length; i++) {
				var child = tree.ChildrenArray [i];
				if (child == null) {
					repr += "null";
				} else {
					repr += "(" + child.Value.Won.ToString () + "/" + child.Value.Total.ToString () + ")";
				}
				repr+=",";
			}

			return repr;
		}

		public override IEnumerable<PlayerAction> PlayStep (HeroBattleState battle)
		{
			// Root is built once per turn (NewTurn clears it); later calls in the same turn keep
			// searching the subtree left by the last choice.
			if (root == null) {
				Initialize (battle);
			}
			for (int i = 0; i < SimulationsNeeded (); i++) {
				ExploreTree ();
				// Yields null after each exploration so a caller can step the search piece by
				// piece; the chosen action comes last.
				yield return null;
			}
			var index = BestChildIndex (Root);
			var action = Root.Value.Moves [index];
			// The chosen move is rebound to the live battle, since the stored one refers to the
			// search's cloned state.
			var actionCopy = action.CopyFrom (battle) as TileObjectAction;
			// Keeps the chosen child as the new root so its gathered statistics carry over to the
			// next step of this turn.
			Root = Root.ChildrenArray [index];
			yield return actionCopy;
		}

		/// <summary>
		/// A single move needs one exploration; otherwise five per move, capped: 10 moves give 50,
		/// 40 moves give min(180, 200) = 180.
		/// </summary>
		int SimulationsNeeded() {
			if (root.ChildrenArray.Length == 1) {
				return 1;
			}
			return Math.Min (SimulationsPerPlay, root.ChildrenArray.Length * 5);
		}


		public override PlayerAction Play (HeroBattleState battle)
		{
			// Drains every yield and keeps the last item, the chosen action.
			return PlayStep (battle).Last ();
		}

		public override void NewTurn ()
		{
			base.NewTurn ();
			root = null;
		}
	}

	[Serializable]
	public class AggressiveMCTS : MCTS {
		public AggressiveMCTS() : base() { }

		public override ArrayTree NewNode (HeroBattleState state)
		{
			var allMoves = state.CurrentPlayer ().Actions (state.Board).ToArray ();
			// Keeps only offensive moves for the current player, falling back to all moves when
			// none are offensive.
			var moves = allMoves.Where (action => action.IsOffensive()).ToArray ();
			var moves2 = moves.Length > 0 ? moves : allMoves;
			var data = new MCTSData (state, moves2);
			var children = new ArrayTree[data.Moves.Length];
			return new ArrayTree(data, children);
		}
	}

	[Serializable]
	public class UnitBasedAggressiveMCTS : MCTS {
		public UnitBasedAggressiveMCTS(double exploration) : base(exploration) { }
		public UnitBasedAggressiveMCTS() : base() { }

		public override ArrayTree NewNode (HeroBattleState state)
		{
			// Only the first unused unit's moves are searched; with no unused units, all of the
			// current player's actions are used.
			var notUsed = state.CurrentPlayer ().UnusedUnits ();
			if (notUsed.Count () > 0) {
				var allMoves = notUsed.First ().Actions (state.Board).ToArray();
				var moves = allMoves.Where (action => action.IsOffensive()).ToArray ();
				var moves2 = moves.Length > 0 ? moves : allMoves;
				var data = new MCTSData (state, moves2);
				var children = new ArrayTree [data.Moves.Length];
				return new ArrayTree (data, children);
			}
			var data2 = new MCTSData (state);
			var children2 = new ArrayTree [data2.Moves.Length];
			return new ArrayTree (data2, children2);
		}
	}

	[Serializable]
	public class UnitBasedMCTS : MCTS {
		public UnitBasedMCTS(double exploration) : base(exploration) { }
		public UnitBasedMCTS() : base() { }

		public override ArrayTree NewNode (HeroBattleState state)
		{
			var notUsed = state.CurrentPlayer ().UnusedUnits ();
			if (notUsed.Count () > 0) {
				var moves = notUsed.First ().Actions (state.Board).ToArray ();
				var data = new MCTSData (state, moves);
				var children = new ArrayTree [data.Moves.Length];
				return new ArrayTree (data, children);
			}
			var data2 = new MCTSData (state);
			var children2 = new ArrayTree [data2.Moves.Length];
			return new ArrayTree (data2, children2);
		}
	}
}
