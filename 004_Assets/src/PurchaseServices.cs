/*
 * Runs purchase flows for shop items, regiment upgrades and item forging, checking affordability
 * and either confirming right away or showing a substitution, payment-failed or
 * not-enough-diamonds popup. Each flow fills a purchase tracking record, and PurchaseWithCost is
 * the shared path that sends that record only when a purchase goes through.
 */
using System;
using UnityEngine;
using HeroUI;
using HeroUI.Screens;
using HeroUI.Widgets;
using Hero.Tracking;
using HeroUI.Presenter.Objects;


public class PurchaseServices : BaseService
{
	/// <summary>
	/// Cost type identifiers compared against each cost's Type; DIAMONDS is also used by
	/// MissionServices.
	/// </summary>
	public const string		GOLD = "gold";
	public const string		DIAMONDS = "hardCurrency";
	private const string	ERROR_MISSING_GOLD = "purchase_generic_missing_gold";
		
	public void	PurchaseShopItem(IShopItemPresenter shopItem, Action<IShopItemPresenter> onConfirmPurchase)
	{
		TrackPurchaseData	track = Service.ViewPresenter.Tracking.createPurchaseCall();

		track.Item = "gacha";
		track.Timer = shopItem.ValidUntil;
		track.Card = shopItem.Id;
		// The branch is chosen by the first cost entry only: free items confirm at once, diamond
		// costs are checked here, gold costs go through PurchaseWithCost, and any other type does
		// nothing.
		if(shopItem.IsFree)
		{
			onConfirmPurchase(shopItem);
			track.send();
		}
		else if(HeroLinq.Enumerable.FirstOrDefault(shopItem.Cost).Type == PurchaseServices.DIAMONDS)
		{
			if(!(Service.ViewPresenter.CanAfford(shopItem.Cost, false)))
			{
				// No tracking is sent when the diamonds are short.
				Service.PopupFactory.ShowNotEnoughDiamondsPopup(HeroLinq.Enumerable.FirstOrDefault(shopItem.Cost), "gacha");
			}
			else
			{
				onConfirmPurchase(shopItem);
				track.Diamond = (int)HeroLinq.Enumerable.FirstOrDefault(shopItem.Cost, cost => cost.Type == PurchaseServices.DIAMONDS).Amount;
				track.send();
			}
		}
		else if(HeroLinq.Enumerable.FirstOrDefault(shopItem.Cost).Type == PurchaseServices.GOLD)
		{
			Action onConfirm = () => 
			{
				if(onConfirmPurchase != null)
					onConfirmPurchase(shopItem);
			};

			PurchaseWithCost(HeroLinq.Enumerable.FirstOrDefault(shopItem.Cost, cost => cost.Type == PurchaseServices.GOLD), onConfirm, 
			() => 
			{
				// do nothing
			}, track);
		}
	}
	
	public void	PurchaseRegimentUpgrade(IRegimentPresenter regiment, IRegimentUpgradeSetPresenter upgradeSet, IRegimentUpgradeSetItemPresenter 
		upgradeSetItem, Action<IRegimentUpgradeSetPresenter, IRegimentUpgradeSetItemPresenter> onConfirm)
	{
		TrackPurchaseData	track = Service.ViewPresenter.Tracking.createPurchaseCall();

		track.Item = "upgrade";
		track.Card = upgradeSetItem.Upgrade.Id;
		track.Timer = upgradeSetItem.Upgrade.Duration;

		TrackUpgradeCardData	trackUpgrade = Service.ViewPresenter.Tracking.createUpgradeCardCall();

		trackUpgrade.Card = upgradeSetItem.Upgrade.Id;
		trackUpgrade.Rank = regiment.Level;
		trackUpgrade.Stars = regiment.StarLevel;
		trackUpgrade.Regiment = regiment.Id;
		trackUpgrade.SetId = upgradeSetItem.UpgradeSetId;
		trackUpgrade.Slot = upgradeSetItem.UpgradeSetItemId;

		// The upgrade-card record is sent after the confirm callback, and only on paths where
		// PurchaseWithCost calls this action.
		Action trackConfirm = () => 
		{
			if(onConfirm != null)
			{
				onConfirm(upgradeSet, upgradeSetItem);
			}
			trackUpgrade.send();
		};

		// Only the upgrade's gold use cost is checked.
		PurchaseWithCost(HeroLinq.Enumerable.FirstOrDefault(upgradeSetItem.Upgrade.UseCosts, c => c.Type == PurchaseServices.GOLD), trackConfirm, 
		() => 
		{
			// do nothing
		},track);
	}
	
	public void	PurchaseUpgradeItem(IItemPresenter item, Action ConfirmUpgradeItem, Action CancelUpgradeItem)
	{
		TrackPurchaseData	track = Service.ViewPresenter.Tracking.createPurchaseCall();
		track.Item = "forge";
		track.Card = item.BaseId;
		track.Timer = item.ForgingDuration;
		PurchaseWithCost(HeroLinq.Enumerable.FirstOrDefault(item.ForgingCosts, cost => cost.Type == PurchaseServices.GOLD), ConfirmUpgradeItem, CancelUpgradeItem, track);
	}

	public void	PurchaseWithCost(ICostPresenter cost, Action onConfirm, Action onCancel, TrackPurchaseData track = null)
	{
		if(cost != null && track != null)
		{
			track.SetCostParameters(cost);
		}
		// Affordable costs confirm directly; short gold that can be substituted offers a
		// conversion popup; other short gold shows a failure popup; any other short cost shows the
		// diamond popup.
		bool		isGold = cost.Type == PurchaseServices.GOLD;
		bool		canAfford = Service.ViewPresenter.CanAfford(cost, false);
		
		if(canAfford)
		{
			if(onConfirm != null)
			{
				onConfirm();
				// Tracking is sent after the confirm callback, and not at all when no callback was
				// given.
				if(track != null)
				{
					track.send();
				}
			}
		}
		else if(isGold && cost.Substitutable)
		{
			Service.PopupFactory.ShowSubstituteResourcePopup(cost, () => {
				if(onConfirm != null)
					onConfirm();
				if(track != null)
				{
					if(cost.HasHCConversion)
					{
						// Records the gold actually spent plus the diamonds used: with 500 gold
						// recorded and 120 missing, 380 gold and HCAmount diamonds are sent.
						track.Gold = track.Gold - cost.MissingGold;
						track.Diamond = cost.HCAmount;
						track.send();
						DebugLog.Info("Sending tracking of HC purchase, missing '{0}' gold, using '{1}' gems", cost.MissingGold, cost.HCAmount);
					}
					else
					{
						// Without a computed conversion the purchase still confirms but nothing is
						// tracked.
						DebugLog.Error("Could not track gem convertion, cost was not computed....");
					}
				}
			}, onCancel);
		}
		else if(isGold)
		{
			Service.PopupFactory.ShowPaymentFailedPopup(LocalizationManager.GetLocalizedString("Shop_InAppPurchaseValidationFailed_popup_title"),
				LocalizationManager.GetLocalizedString(ERROR_MISSING_GOLD), false, onCancel);
		}
		else
		{
			Service.PopupFactory.ShowNotEnoughDiamondsPopup(cost, "replace");
		}
	}
}
