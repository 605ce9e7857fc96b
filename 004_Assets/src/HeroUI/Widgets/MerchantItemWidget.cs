/*
 * A merchant shop entry. Load sets the sold-out state, an optional discount and the cost from a
 * presenter. A press raises OnBuy unless the entry is sold out.
 */
using System;
using HeroUI.Presenter.Objects;
using UnityEngine;

namespace HeroUI.Widgets {
	public class MerchantItemWidget : HeroUIWidget {
		public ButtonWithCostWidget ButtonWithCost;

		public GameObject SoldOut;
		public UILabel SoldOutLabel;
		public GameObject AvailableLabel;

		public GameObject ElementPivot;
		public GameObject Discount;
		public UILabel DiscountLabel;
		public TweenScale tweenScale;
		public Animator animatorSoldOut;

		public IMerchantElementPresenter Item;
		public Action<MerchantItemWidget> OnBuy;

		bool _soldOut;

		public void Load(IMerchantElementPresenter item) {
			Item = item;
			MarkSoldOut(Item.IsSoldOut);
			// Load never hides the discount badge; it only shows the badge when the item has a
			// discount.
			if (Item.HasDiscount) {
				MarkDiscount(Item.DiscountAmount);
			}
			ButtonWithCost.SetCostPresenter(Item.Cost);
        }

		public void MarkDiscount(double amount) {
			Discount.SetActive(true);
			// The amount is scaled to a percentage, so 0.25 is passed to the format as 25.
			DiscountLabel.text = LocalizationManager.GetLocalizedStringWithFormat("DwarfMerchant_Discount_Label", amount * 100);
		}

		public void AnimateSoldOut() {
			animatorSoldOut.SetTrigger("Item Sold");
		}

		public void MarkSoldOut(bool isSoldOut) {
			SoldOut.SetActive(isSoldOut);
			AvailableLabel.SetActive(!isSoldOut);

			// This flag, not the active state of SoldOut, decides whether HandleOnPressed raises
			// OnBuy.
			_soldOut = isSoldOut;

			if (isSoldOut)
				SoldOutLabel.text = LocalizationManager.GetLocalizedString("DwarfMerchant_SoldOut_Label");
		}
		

		public void HandleOnPressed() {
			if (OnBuy != null && !_soldOut) {
				OnBuy.Invoke(this);
			}
		}
	}
}
