/*
 * Hands the ability straight to the tooltip widget, which does all the showing itself.
 */
using HeroUI.Presenter.Objects;
using HeroUI.Widgets;

namespace HeroUI.Rewards
{
    public static class AbilityTooltipDisplay
    {
        public static void Show(IAbilityPresenter ability, AbilityTooltipWidget tooltip)
        {
            tooltip.Show(ability);
        }
    }
}
