using System.Linq;

namespace HeroUI.Presenter.Objects
{
	/// <summary>
	/// A slot of a regiment's training card set: the card it takes, its state, and whether the player can apply the
	/// card now (the slot is open, the player holds the card, and, unless ignored, can pay for it).
	/// </summary>
	public class RegimentUpgradeSetItemPresenter : IRegimentUpgradeSetItemPresenter
	{
		private readonly StatefulRegimentUpgradeSetItem _item;
		private readonly IPresenterSource _source;

		public RegimentUpgradeSetItemPresenter(StatefulRegimentUpgradeSetItem item, IPresenterSource source)
		{
			_item = item;
			_source = source;
		}

		public string Id { get { return _item.Id; } }

		public string UpgradeSetId { get { return _item.UpgradeSetId; } }

		public string UpgradeSetItemId { get { return _item.UpgradeSetItemId; } }

		public UpgradeSetItemState State { get { return _item.State; } }

		/// <summary>
		/// Each read goes back through _source for the card of this slot.
		/// </summary>
		public IUpgradePresenter Upgrade { get { return _source.GetUpgrade(_item.UpgradeId); } }

		public bool CanBeApplied { get { return CanBeAppliedIgnoringCosts && IsAffordable; } }

		public bool CanBeAppliedWithAmount(int amount)
		{
			// Every use cost is held against the one amount, whatever its resource. With no use
			// costs, All is true, so only the open slot and a held card count.
			return CanBeAppliedIgnoringCosts && Upgrade.UseCosts.All(cost => amount >= cost.Amount);
		}

		public bool IsAffordable { get { return Upgrade.Affordable; } }

		public bool CanBeAppliedIgnoringCosts
		{
			// Amount > 0 means the player holds at least one copy of the card.
			get { return State == UpgradeSetItemState.Open && Upgrade.Amount > 0; }
		}
	}
}
