/*
 * Holds display options for a consumable widget: a collider switch and how the amount is drawn,
 * which defaults to PlainAmount because it is the first value.
 */
using HeroUI.Presenter.Observers;
using HeroUI.Presenter.Objects;
using HeroUI.Widgets;


namespace HeroUI.Widgets {
    public struct ConsumableDisplayOptions {
        public bool DisableCollider;
        public ConsumableAmountDisplayOptions AmountDisplayOption;
    }

    public enum ConsumableAmountDisplayOptions {
        PlainAmount,
        FancyAmount,
    }
}
