/*
 * Shows a price as an amount label plus a currency sprite, taking the values from one cost
 * presenter or combining several. Null presenters leave the display unchanged.
 */
using System.Collections.Generic;
using HeroUI.Presenter.Objects;
using HeroLinq;

namespace HeroUI.Widgets
{
    public class CostWidget : UIWidget<CostWidget>
    {
        public UILabel CostLabel;
        public UISprite CostCurrency;

        public void SetCost(string localizedCost)
        {
            if (CostLabel != null)
            {
                CostLabel.text = localizedCost;
            }
        }

        public void SetCurrency(string sprite)
        {
            if (CostCurrency != null)
            {
                CostCurrency.spriteName = sprite;
            }
        }

        public void SetMissingCostPresenter(ICostPresenter cost)
        {
            if (cost != null)
            {
                // Shows the presenter's missing gold rather than its full amount.
                this.SetCost(cost.MissingGold.ToString());
                this.SetCurrency(cost.IconName);
            }
        }

        public void SetCostPresenter(ICostPresenter cost)
        {
            if (cost != null)
            {
                this.SetCost(cost.Amount.ToString());
                this.SetCurrency(cost.IconName);
            }
        }

        /// <summary>
        /// Sets the cost presenter for the CostWidget.
        /// </summary>
        /// <param name="costs">A collection of costs. In most cases a collection with a single element.</param>
        /// <param name="amount">Multiply the cost obtained with the amount given.</param>
        public void SetCostPresenter(IEnumerable<ICostPresenter> costs, int amount = 1)
        {
            if (amount == 1)
            {
                SetCostPresenter(costs.FirstOrDefault());
            }
            else
            {
                // For an amount other than 1 the total is built here. A single cost is multiplied,
                // e.g. 50 times 3 shows 150. Otherwise the first amount costs are summed with the
                // first cost's icon, e.g. amount 2 over costs 30, 20 and 10 shows 50.
                float count = 0f;
                string icon = null;

                if (costs.Count() == 1 && amount > 1)
                {
                    var cost = costs.FirstOrDefault();

                    count = cost.Amount * amount;
                    icon = cost.IconName;
                }
                else
                {
                    // An amount of zero or less also lands here: the loop never runs, so the label
                    // shows 0 and the sprite name is set to null.
                    using (var enumerator = costs.GetEnumerator())
                    {
                        for (var i = 0; i < amount && enumerator.MoveNext(); i++)
                        {
                            count += enumerator.Current.Amount;

                            if (icon == null)
                            {
                                icon = enumerator.Current.IconName;
                            }
                        }
                    }
                }

                this.SetCost(count.ToString());
                this.SetCurrency(icon);
            }
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
