/*
 * Search-tree node with a fixed number of child slots, filled in order by AddChild, whose
 * NextIndex counts the slots used so far; Children skips empty slots and Depth counts edges down
 * the deepest branch.
 */
using System;
using HeroLinq;
using System.Collections.Generic;

using BattleLogic.Players.MCTS;

namespace BattleLogic
{
	[Serializable]
	public class ArrayTree
	{
		public int NextIndex = 0;

		public ArrayTree(MCTSData data, params ArrayTree[] children) {
			Value = data;
			ChildrenArray = children;
		}

		public MCTSData Value { get; private set; }
		public ArrayTree[] ChildrenArray { get; private set; }

		public int AddChild(ArrayTree newNode) {
			ChildrenArray [NextIndex] = newNode;
			NextIndex++;
			return NextIndex;
		}

		public IList<ArrayTree> Children() {
			return ChildrenArray.Where (x => x != null).ToArray ();
		}

		public bool IsLeaf() {
			var children = Children ();
			return children == null || children.Count == 0;
		}

		public int Depth() {
			if (IsLeaf ()) {
				return 0;
			}
			return Children ().Select (node => 1 + node.Depth ()).Max ();
		}
	}
}
