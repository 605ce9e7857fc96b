/*
 * Fires when any tile of the current battle board, reached through the scene object named
 * BattleRunner, has the given tile type.
 */
namespace Tutorial.Triggers
{
	using BattleExtension.Configuration;
	using HeroUI.Presenter.Objects;
	using UnityEngine;

	/// Returns true if the current map has a particular terrain type
	public class TriggerCurrentMapHasTerrain : ATutorialTrigger
	{
		public TriggerCurrentMapHasTerrain( BattleExtension.Enumerations.TileTypes tileType )
		{
			this.tileType = tileType;
		}
		
		public override bool ShouldFireTrigger()
		{
			GameObject battleRunnerObj = GameObject.Find( "BattleRunner" );
			if( battleRunnerObj != null )
			{
				BattleRunnerView battleRunner = battleRunnerObj.GetComponent<BattleRunnerView>();
				if( battleRunner != null &&
					battleRunner.BattleDefinition != null &&
				    battleRunner.BattleDefinition.Board != null &&
					battleRunner.BattleDefinition.Board.Tiles != null)
				{
					ITileDefinition tileDefinition;
					// Tiles is a 2D array; dimension 0 is iterated as x and dimension 1 as y. For
					// example, a 3 by 4 board checks up to 12 tiles and stops at the first match.
					ITileDefinition[,] board = battleRunner.BattleDefinition.Board.Tiles;
					int countX = board.GetLength(0);
					int countY = board.GetLength(1);
					for (int x = 0; x < countX; x++)
					{
						for (int y = 0; y < countY; y++)
						{
							tileDefinition = board[x,y];
							if(tileDefinition.Type == tileType )
							{
								DebugLog.Info( "yay. found terrain type!");
								return true;
							}
						}
					}
				}
			}
			// Reached both when no battle is loaded and when no tile matches.
			DebugLog.Info( "boo. did not find terrain type!");
			return false;
		}

		private BattleExtension.Enumerations.TileTypes tileType;
	}
}
