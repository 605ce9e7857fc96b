/*
 * Confirmation dialog for buying one merchant element. Show stores the confirm and cancel
 * callbacks and sets up the discount display. It then branches on the presenter's runtime type to
 * fill the item, resource, upgrade or consumable panel, each placing a RewardWidget icon under its
 * own pivot, and finally sets the price on the buy button. HandleOnBuy and HandleOnCancel invoke
 * the stored callbacks. The code here only turns panels on and never turns them off.
 */
using System;
using System.Linq;
using HeroUI.Presenter;
using HeroUI.Presenter.Objects;
using UnityEngine;

namespace HeroUI.Widgets
{
  public class BuyMerchantConfirmationWidget : HeroUIWidget
  {
    public ButtonWithCostWidget BuyButton;
    public UILabel TitleLabel;
    public UILabel DescriptionLabel;

    public GameObject Discount;

    public UILabel    DiscountLabel;
    public GameObject CantEquipContainer;

    [Header("Items")]
    public GameObject      ItemPanel;

    public ItemStatWidget[] ItemStats;
    public Transform        ItemIconPivot;
    public UILabel          ItemRarity;
    public UILabel          ItemGroup;
    public UILabel          ItemLevel;
    public GameObject[]     starRatings;
    public UITable          starTable;

    [Header("Consumables")]
    public GameObject      ConsumablePanel;
    public Transform       ConsumableIconPivot;
    public UILabel         ConsumableRarity;
    public UILabel         ConsumableAmount;


    [Header("Upgrades")]
    public GameObject      UpgradePanel;
    public UILabel         AmountLabel;
    public Transform       UpgradeIconPivot;
    public UILabel         UpgradeRarity;


    [Header("Resources")]
    public Transform       ResourceIconPivot;
    public GameObject      ResourcesPanel;

    /// <summary>
    /// Show adds to these with += and nothing removes them, so calling Show twice on one instance
    /// runs each handler for both registrations.
    /// </summary>
    private Action _onBuy;
    private Action _onCancel;

    public void Show(IUnityResourceInstantiator uiFactory, IMerchantElementPresenter merchantItem,
      IViewPresenter viewPresenter, Action onCancel, Action onConfirm)
    {
      _onBuy += onConfirm;
      _onCancel += onCancel;

      Discount.SetActive(merchantItem.HasDiscount);

      DiscountLabel.text = LocalizationManager.GetLocalizedStringWithFormat(
          "DwarfMerchant_Discount_Label",
          merchantItem.DiscountAmount * 100d);

      // Types are tested in this order. An element matching none of them leaves every panel
      // untouched but still gets its cost set.
      if ( merchantItem is MerchantElementItemPresenter )
      {
        ShowItem(merchantItem as MerchantElementItemPresenter, uiFactory);
      }
      else if ( merchantItem is MerchantElementResourcePresenter )
      {
        ShowResource(merchantItem as MerchantElementResourcePresenter, viewPresenter, uiFactory);
      }
      else if ( merchantItem is MerchantElementUpgradePresenter )
      {
        ShowUpgrade(merchantItem as MerchantElementUpgradePresenter, uiFactory);
      }
      else if ( merchantItem is MerchantElementConsumablePresenter )
      {
        ShowConsumable(merchantItem as MerchantElementConsumablePresenter, uiFactory);
      }

      BuyButton.SetCostPresenter(merchantItem.Cost);
    }

    public void ShowItem(MerchantElementItemPresenter item, IUnityResourceInstantiator uiFactory)
    {
      ItemRarity.text = LocalizationManager.GetLocalizedString(NamingConventions.Localization.Rarity(item.Item.Rarity));
      ItemRarity.color = NGUIMath.IntToColor(NamingConventions.Assets.RarityColorCode(item.Item.Rarity));
      ItemLevel.text  = String.Format("{0} {1}", LocalizationManager.GetLocalizedString("Level"), item.Item.Level.ToString());
      ItemGroup.text  = LocalizationManager.GetLocalizedString(NamingConventions.Localization.ItemGroup(item.Item.ItemGroup));
      // AmountLabel is declared under Upgrades but is filled here too.
      AmountLabel.text = LocalizationManager.GetLocalizedStringWithFormat("TrainingCard_Set_Amount",
        item.Item.Amount());

      TitleLabel.text = item.Title;
      DescriptionLabel.text = item.Description;

      ItemPanel.SetActive(true);

      // All stars are hidden, then the first min(starLevel, Length) are shown: starLevel 3 with 5
      // stars shows 3. The whole block is skipped if the stars or the table are missing.
      int starLevel = item.Item.GetRequiredStarLevel();
      if(starRatings != null && starTable != null){
        for (int i = 0; i < starRatings.Length; i++)
        {
          starRatings[i].SetActive(false);
        }

        for (int i = 0; i < Math.Min(starLevel, starRatings.Length); i++)
        {
          starRatings[i].SetActive(true);
        }
        starTable.Reposition();

        // The cannot-equip notice shows whenever any star level is required.
        CantEquipContainer.gameObject.SetActive(starLevel != 0);
      }

      // Stats beyond the slot count are dropped, but index keeps counting. With 2 stats and 4
      // slots, slots 2 and 3 are hidden; with 6 stats, the hide loop does nothing.
      int index = 0;
      foreach(IStatPresenter stat in item.Item.AffectedStats)
      {
        if (index < ItemStats.Length)
        {
          ItemStats[index].ShowStat(stat);
        }
        index++;
      }

      for (int i = index; i < ItemStats.Length; i++)
      {
        ItemStats[i].gameObject.SetActive(false);
      }

      // The icon is created under the pivot and recentred on it.
      var widget = uiFactory.GetInstance<RewardWidget>(ItemIconPivot);
      widget.transform.localPosition = UnityEngine.Vector3.zero;
      widget.ShowReward(uiFactory, null, item.Reward);
    }

    public void ShowResource(MerchantElementResourcePresenter item, IViewPresenter viewPresenter,
      IUnityResourceInstantiator uiFactory)
    {

      ResourcesPanel.SetActive(true);
      TitleLabel.text = LocalizationManager.GetLocalizedString(item.Title);
      DescriptionLabel.text = item.Description;

      var widget = uiFactory.GetInstance<RewardWidget>(ResourceIconPivot);
      widget.transform.localPosition = UnityEngine.Vector3.zero;

      // Resources reuse the upgrade panel's amount label, with its rarity label hidden.
      UpgradePanel.SetActive(true);
      UpgradeRarity.gameObject.SetActive(false);
      IUserResourcePresenter existing = viewPresenter.GetPlayerResource(item.Resource.Type);
      // A resource the player lacks counts as 0.
      float existingResource = existing == null ? 0 : existing.Amount;

      // The regiment is looked up by the resource type with "_token" removed: "abc_token" becomes
      // "abc".
      IRegimentPresenter regiment = viewPresenter.GetRegiment(item.Resource.Type.Replace("_token", string.Empty));
      string amountString = string.Empty;

      // The owned/target form is used only for a found regiment below star 5. The target is the
      // next promotion cost if the regiment is unlocked, else the first shop cost, else 0.
      // Otherwise only the owned amount is shown.
      if (regiment != null && regiment.StarLevel < 5) {
        int targetResource = 0;
        if (regiment.IsUnlocked() && regiment.NextStarConfig != null) {
          targetResource = (int)regiment.NextStarConfig.PromotionCost.Amount;
        }
        else if (regiment.ShopItem != null) {
          // Only the first cost entry is read; an empty cost gives 0.
          var iterator = regiment.ShopItem.Cost.GetEnumerator();
          targetResource = iterator.MoveNext() ? (int)iterator.Current.Amount : 0;
        }

        amountString = LocalizationManager.GetLocalizedStringWithFormat(
          "Barracks_Drill_Promote_Button", existingResource, targetResource);
      } else{
        amountString = existingResource.ToString();
      }

      AmountLabel.text = LocalizationManager.GetLocalizedStringWithFormat("TrainingCard_Set_Amount",
        amountString);

      widget.ShowReward(uiFactory, null, item.Reward);
    }

    public void ShowUpgrade(MerchantElementUpgradePresenter item, IUnityResourceInstantiator uiFactory)
    {
      UpgradePanel.SetActive(true);
      UpgradeRarity.text = LocalizationManager.GetLocalizedString(NamingConventions.Localization.Rarity(item.Upgrade.Quality));
      UpgradeRarity.color = NGUIMath.IntToColor(NamingConventions.Assets.RarityColorCode(item.Upgrade.Quality));
      // Title and description go through localization here, while the item and consumable branches
      // use them as given.
      TitleLabel.text = LocalizationManager.GetLocalizedString(item.Title);
      DescriptionLabel.text = LocalizationManager.GetLocalizedString(item.Description);
      AmountLabel.text = LocalizationManager.GetLocalizedStringWithFormat("TrainingCard_Set_Amount",
        item.Upgrade.Amount);

      var widget = uiFactory.GetInstance<RewardWidget>(UpgradeIconPivot);
      widget.transform.localPosition = UnityEngine.Vector3.zero;
      widget.ShowReward(uiFactory, null, item.Reward);
    }

    public void ShowConsumable(MerchantElementConsumablePresenter merchentElement, IUnityResourceInstantiator uiFactory) {
      ConsumablePanel.SetActive(true);
      ConsumableRarity.text = LocalizationManager.GetLocalizedString(NamingConventions.Localization.Rarity(merchentElement.Consumable.Rarity));
      ConsumableRarity.color = NGUIMath.IntToColor(NamingConventions.Assets.RarityColorCode(merchentElement.Consumable.Rarity));
      TitleLabel.text = merchentElement.Title;
      DescriptionLabel.text = merchentElement.Description;
      ConsumableAmount.text = LocalizationManager.GetLocalizedStringWithFormat("TrainingCard_Set_Amount",
        merchentElement.Consumable.Amount);

      // This overload takes the position, so no separate reset is needed.
      var widget = uiFactory.GetInstance<RewardWidget>(ConsumableIconPivot, UnityEngine.Vector3.zero);
      widget.ShowReward(uiFactory, null, merchentElement.Reward);
    }

    /// <summary>
    /// Does nothing when no handler was registered.
    /// </summary>
    public void HandleOnBuy() {
      if(_onBuy!= null) {
        _onBuy();
      }
    }

    public void HandleOnCancel() {
      if(_onCancel != null) {
        _onCancel();
      }
    }
  }
}
