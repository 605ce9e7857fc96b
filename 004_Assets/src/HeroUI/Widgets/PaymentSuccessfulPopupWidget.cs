/*
 * Success-popup widget whose SetReward shows a reward in a cost display, with the icon chosen by
 * the reward type and the amount as text.
 */
using HeroUI.Presenter.Objects;

namespace HeroUI.Widgets
{
	public class PaymentSuccessfulPopupWidget : PopupWidget
	{
		public  CostWidget resourceDisplay;

		public void SetReward(IResourcePresenter resourcePresenter)
		{
			// The icon name is the reward type appended to the Reward_Icon_ prefix.
			resourceDisplay.SetCurrency("Reward_Icon_" + resourcePresenter.Type);
			// Concatenating with string.Empty turns the amount into its string form for the cost
			// label.
			resourceDisplay.SetCost(string.Empty + resourcePresenter.Amount);
		}
	}
}
