/*
 * Upgrade presenter for rewards that reports the fixed amount given at construction in place of
 * the base Amount, passing null as the first base argument.
 */
using Hero.Controllers;
using Hero.Models;
using HeroUI.Presenter.Objects;

namespace HeroUI.Rewards
{
	public class RewardUpgradePresenter : UpgradePresenter
	{
		int _amount;

		public RewardUpgradePresenter (GameModel model, string id, IResourceController resourceController, int amount)
			: base(null, model, id, resourceController)
		{
			_amount = amount;
		}

		public override int Amount {
			get { return _amount; }
		}
	}
}
