/*
 * Fires when the board of the battle held by the scene object named BattleRunner lists an item
 * with the given id. Any missing link in that chain yields false.
 */
namespace Tutorial.Triggers
{
	using BattleExtension.Configuration;
	using HeroUI.Presenter.Objects;
	using UnityEngine;

	/// Returns true if the current map has an item
	public class TriggerCurrentMapHasItem : ATutorialTrigger
	{
		public TriggerCurrentMapHasItem( string itemId )
		{
			this.itemId = itemId;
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
				    battleRunner.BattleDefinition.Board.Tiles != null &&
				    battleRunner.BattleDefinition.Board.ItemData != null)
				{
					foreach(IItemData itemData in battleRunner.BattleDefinition.Board.ItemData)
					{
						// The id is compared with string Equals, so the match is exact and
						// case-sensitive.
						if( itemData.ItemId.Equals(itemId) )
						{
							DebugLog.Info( "yay. found itemId {0}", itemId);
							return true;
						}
					}
				}
			}
			// This is logged both when no battle is found and when the item is not on the board.
			DebugLog.Info( "boo. did not find itemId={0}", itemId);
			return false;
		}

		private string itemId;
	}
}
