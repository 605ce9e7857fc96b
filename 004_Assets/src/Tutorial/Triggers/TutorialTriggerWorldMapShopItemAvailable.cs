namespace Tutorial.Triggers
{
	using HeroUI.Presenter.Objects;

	/// Returns true if the shop item with the given id is unlocked (offered on the world map)
	public class TutorialTriggerWorldMapShopItemAvailable : ATutorialTrigger
	{
		public TutorialTriggerWorldMapShopItemAvailable( string shopItemId )
		{
			this.shopItemId = shopItemId;
		}

		public override bool ShouldFireTrigger()
		{
			IShopItemPresenter shopItem = GameFlowManager._ViewPresenter.GetShopItem( shopItemId );
			// An unknown id yields no presenter and does not fire.
			return shopItem != null && shopItem.Unlocked;
		}

		private string shopItemId;
	}
}
