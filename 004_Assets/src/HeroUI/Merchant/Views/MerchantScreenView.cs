/*
 * Shows the merchant's stock in a grid and animates each restock. Refresh stores the merchant and
 * its refresh cost; then a coroutine hides the refresh button, shrinks the current items in random
 * order and disposes them. It then builds new widgets from the merchant's items and reveals them
 * in another random order before showing the button again. Load must supply the widget factory
 * before the first Refresh.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using HeroUI.Presenter.Objects;
using HeroUI.Widgets;
using UnityEngine;
using System.Linq;

namespace HeroUI.Merchant.Views
{
	public class MerchantScreenView : BaseScreenView
	{
		public UIGrid ItemsGrid;

		public Action OnClose;
		public Action OnReload;
		public UILabel TimeLeftLabel;
		public UILabel[] Emote;

		public Action<MerchantItemWidget> OnBuyItem;

		public ButtonWithCostWidget RefreshButton;

		private readonly List<MerchantItemWidget> _itemsLoaded;
		private IUnityResourceInstantiator _uiFactory;
		private IMerchantPresenter _merchant;

		public MerchantScreenView()
		{
			_itemsLoaded = new List<MerchantItemWidget>();
		}

		protected override void OnShow()
		{
		}

		protected override void OnHide()
		{
			gameObject.SetActive(false);
		}
		
		public void OnCloseClicked()
		{
			if (OnClose != null)
				OnClose();
		}

		public void Load(IUnityResourceInstantiator uiFactory)
		{
			_uiFactory = uiFactory;
		}

		public void OnReloadClicked()
		{
			if (OnReload != null)
				OnReload();
		}

		public void Clear()
		{
			foreach (var item in _itemsLoaded)
			{
				item.Dispose();
			}

			_itemsLoaded.Clear();
		}

		/// <summary>
		/// Shows the localized refresh text followed by the remaining time, and does nothing until
		/// Refresh has set a merchant.
		/// </summary>
		public void RefreshTime()
		{
			if (_merchant != null)
			{
				var localName = "DwarfMerchant_Refresh_Description";
				TimeLeftLabel.text = string.Format(
					"{0} {1}",
					LocalizationManager.GetLocalizedString(localName), 
					StringUtils.TransformSecondsIntoTimeString(
						_merchant.RemainingSeconds(HeroTime.UtcNowUnixFractionalSeconds))
				);
			}
		}

		public void Refresh(IMerchantPresenter merchant)
		{
			_merchant = merchant;
			RefreshButton.SetCostPresenter(merchant.InstantFinishCost);
			RefreshTime();
			StartCoroutine(FadeOut());
		}

		/// <summary>
		/// Each widget is created inactive so FadeIn can reveal it, with its reward widget at the
		/// center of ElementPivot. The += adds OnBuyItem as it is at this moment, so later changes
		/// to OnBuyItem do not reach existing widgets.
		/// </summary>
		private void RefreshItems()
		{
			var items = _merchant.Items;
			var counter = 0;
			foreach (var item in items)
			{
				var widget = _uiFactory.GetInstance<MerchantItemWidget>();
				widget.gameObject.SetActive(false);
				widget.Load(item);
				var rewardWidget = _uiFactory.GetInstance<RewardWidget>(widget.ElementPivot.transform);
				rewardWidget.transform.localPosition = Vector3.zero;

				widget.OnBuy += OnBuyItem;

				rewardWidget.ShowReward(_uiFactory, null, item.Reward);
				widget.name = "Item_" + counter;
				ShowItem(widget);
				counter++;
			}

			ItemsGrid.Reposition();
		}

		/// <summary>
		/// OrderBy with random keys gives a shuffled order. With five items the shrinks start 0.02
		/// seconds apart, then 0.3 seconds pass before the rebuild.
		/// </summary>
		private IEnumerator FadeOut()
		{
			RefreshButton.gameObject.SetActive(false);
			if (_itemsLoaded.Count > 0)
			{
				var rnd = new System.Random();
				var randomizedItems = _itemsLoaded.OrderBy(item => rnd.Next());

				foreach (var item in randomizedItems)
				{
					yield return new WaitForSeconds(0.02f);
					item.tweenScale.PlayReverse();
				}
			}

			yield return new WaitForSeconds(0.3f);
			Clear();
			RefreshItems();
			StartCoroutine(FadeIn());
		}

		private IEnumerator FadeIn()
		{
			var rnd = new System.Random();
			var randomizedItems = _itemsLoaded.OrderBy(item => rnd.Next());
			
			foreach (var item in randomizedItems)
			{
				yield return new WaitForSeconds(0.02f);
				item.gameObject.SetActive(true);
			}

			yield return new WaitForSeconds(0.3f);
			RefreshButton.gameObject.SetActive(true);
		}

		/// <summary>
		/// The scale is set back to 1 after the widget is added to the grid.
		/// </summary>
		private void ShowItem(MerchantItemWidget widget)
		{
			_itemsLoaded.Add(widget);
			ItemsGrid.AddChild(widget.gameObject.transform);
			widget.transform.localScale = new Vector3(1, 1, 1);
		}


		/// <summary>
		/// Requires Emote to have at least two elements. Null elements are skipped here but not in
		/// the two stop methods.
		/// </summary>
		public void MakeEmote()
		{
			if (Emote[0] != null)
			{
				Emote[0].gameObject.SetActive(true);
			}

			if (Emote[1] != null)
			{
				Emote[1].gameObject.SetActive(true);
			}
		}

		public void StopEmoteFirst()
		{
			Emote[0].gameObject.SetActive(false);
		}

		public void StopEmoteSecond()
		{
			Emote[1].gameObject.SetActive(false);
		}
	}
}
