/*
 * Fires when a locked regiment, or the one with the given id, has a shop item that is both
 * unlocked and affordable.
 */
namespace Tutorial.Triggers
{
	using HeroUI.Presenter.Objects;

	/// Returns true if the player can afford a new regiment with shards
	public class TriggerCanAffordANewRegimentWithShards : ATutorialTrigger
	{
		public TriggerCanAffordANewRegimentWithShards()
		{
		}

		public TriggerCanAffordANewRegimentWithShards( string regimentId )
		{
			_regimentId = regimentId;
		}

		public override bool ShouldFireTrigger()
		{
			// Without a view presenter there is nothing to check, so the trigger does not fire.
			var viewPresenter = GameFlowManager._ViewPresenter;
			if( viewPresenter != null )
			{
				foreach( IRegimentPresenter regiment in viewPresenter.GetAllRegiments() )
				{
					// A null id, which the parameterless constructor leaves, makes every regiment
					// a candidate; the first match returns true.
					if (_regimentId == null || regiment.Id == _regimentId)
					{
						if( regiment.State == RegimentState.Locked )
						{
							IShopItemPresenter shopItem = regiment.ShopItem;
							if( shopItem != null && shopItem.Unlocked && shopItem.Affordable )
							{
								return true;
							}
						}
					}
				}
			}
			return false;
		}

		private string _regimentId;
	}
}
