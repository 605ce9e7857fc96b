/*
 * Adapts a supply type and amount into an IResourcePresenter for reward screens, looking up the
 * localized name, description and icon from the supply type. Each instance takes a new number from
 * a static counter, so two presenters for the same supply still hash differently.
 */
using HeroUI.Presenter.Objects;
using NamingConventions;

namespace HeroUI.Rewards
{
	public class RewardResourcePresenter : IResourcePresenter
	{
		static int accumulatedInstanceCount = 0;
		string supplyType;
		int amount;
		int instanceId;

		public RewardResourcePresenter ()
		{
			instanceId = ++accumulatedInstanceCount;
		}

		public RewardResourcePresenter (string supplyType, int amount)
			: this()
		{
			this.supplyType = supplyType;
			this.amount = amount;
		}

		public float Amount {
			get { return amount; }
		}

		public string Type {
			get { return supplyType; }
		}

		public string TypeName {
			get { return Localization.SupplyTitle (supplyType); }
		}

		public string IconName {
			get { return Assets.RewardChestSupplyIcon (supplyType); }
		}

		public string Description {
			get { return LocalizationManager.GetLocalizedString (Localization.ResourceRewardTooltipDescription (supplyType)); }
		}

		public override int GetHashCode ()
		{
			return string.Format ("rewardresource_{0}_{1}", supplyType, instanceId).GetHashCode ();
		}
	}
}
