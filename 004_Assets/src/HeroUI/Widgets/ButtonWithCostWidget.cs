/*
 * Drives a button that shows a price. It binds the button to a network status presenter and writes
 * an amount and currency sprite into optional labels. When the cost is zero and the display
 * options allow it, those labels are swapped for a free label. Init must run before
 * SetCostPresenter, because the free-label choice reads the options Init stores.
 */
using System.Collections.Generic;
using HeroUI.Presenter.Objects;
using UnityEngine;

namespace HeroUI.Widgets
{
    public class ButtonWithCostWidget : UIWidget<ButtonWithCostWidget>
    {
        public GameObject AdditionalLabelGroup;
        public UILabel AdditionalLabel;

        public UILabel FreeCostLabel;
        public UILabel Label;

        public UILabel CostLabel;
        public UISprite CostCurrency;

        public NetworkOperationUIButton Button;

        private ButtonWithCostWidgetDisplayOptions _displayOptions;

        public void Init(INetworkStatusPresenter networkStatus, ButtonWithCostWidgetDisplayOptions displayOptions = default(ButtonWithCostWidgetDisplayOptions))
        {
            _displayOptions = displayOptions;

            if (AdditionalLabelGroup != null)
            {
                AdditionalLabelGroup.SetActive(_displayOptions.ShowAdditionalLabel);
            }

            // Dropping the earlier network subscription first lets Init be called again on the
            // same widget with a new presenter.
            UnlistenNetworkStatus();
            Button.ListenOnNetworkStatus(networkStatus);
        }

        public override void Dispose()
        {
            base.Dispose();

            UnlistenNetworkStatus();
        }

        public void UnlistenNetworkStatus()
        {
            Button.UnlistenNetworkStatus();
        }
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

        public void SetCostPresenter(ICostPresenter cost)
        {
            // A zero cost with the free option hides the cost label, currency sprite and main
            // label and shows only the free label. Any other case reverses that and writes the
            // amount and icon. Each label is optional and skipped when unassigned.
            if (cost.CostsZero && _displayOptions.Show_Free_LabelWhenCostIsFree)
            {
                if (CostLabel != null)
                    CostLabel.gameObject.SetActive(false);
                if (CostCurrency != null)
                    CostCurrency.gameObject.SetActive(false);
                if (Label != null)
                    Label.gameObject.SetActive(false);
                if (FreeCostLabel != null)
                    FreeCostLabel.gameObject.SetActive(true);
            }
            else
            {
                if (CostLabel != null)
                    CostLabel.gameObject.SetActive(true);
                if (CostCurrency != null)
                    CostCurrency.gameObject.SetActive(true);
                if (Label != null)
                    Label.gameObject.SetActive(true);
                if (FreeCostLabel != null)
                    FreeCostLabel.gameObject.SetActive(false);

                this.SetCost(cost.Amount.ToString());
                this.SetCurrency(cost.IconName);
            }
        }

        public void HideCost()
        {
            CostLabel.text = string.Empty;
            CostCurrency.spriteName = null;
        }

        /// <summary>
        /// Only the first cost in the sequence is applied; an empty sequence changes nothing.
        /// </summary>
        public void SetCostPresenter(IEnumerable<ICostPresenter> costs)
        {
            foreach (var cost in costs)
            {
                this.SetCostPresenter(cost);
                break;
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

		/// <summary>
		/// Enabling and disabling both keep the widget visible; only the button's enabled flag
		/// changes.
		/// </summary>
		public void Toggle(bool enable)
		{
			if(enable) Enable();
			else Disable();
		}

		public void Enable()
		{
			if(Button != null) Button.Enabled = true;
			Show();
		}

		public void Disable()
		{
			if(Button != null) Button.Enabled = false;
			Show();
		}
    }
}
