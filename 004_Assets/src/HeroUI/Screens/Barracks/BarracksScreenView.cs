/*
 * Backs the barracks screen: it holds the inspector-assigned widgets for regiment stats,
 * abilities, items, the regiment grid and the 3D model, and turns button clicks into calls on
 * Action properties that the controlling code assigns. Each click handler checks its Action for
 * null first, so an unwired button does nothing. OnShow activates the object and re-shows the unit
 * stats panel. ShowRegimentsInGrid passes the grid a fixed display option, and
 * UpdateRecoverAllButton refreshes the recover-all button's cost and label from a regiment
 * collection.
 */
using System;
using System.Collections.Generic;
using HeroLinq;
using HeroUI.Presenter.Objects;
using HeroUI.Screens.Widgets;
using HeroUI.Widgets;
using UnityEngine;

namespace HeroUI.Screens.Barracks
{
  public class BarracksScreenView : BaseScreenView
  {
    public Transform RegimentStatsPosition;
    public RegimentStatsScreenView RegimentStatsView;

    public RegimentAbilitiesScreenView AbilitiesView;
    public RegimentItemsScreenView ItemsView;

    public RegimentPortraitGridWidget RegimentGrid;

    public GameObject UnitStats;

    public ButtonWithCostWidget RecoverAll;

    /// <summary>
    /// Kept out of Unity serialization, so it can only be set from code.
    /// </summary>
    [NonSerialized]
    public Action OnInfoClickedAction;

    public Action OnRecoverAll { get; set; }

    public Action OnPromoteRegiment { get; set; }

    public UITweener BuildUpTween;
    public UITweener BuildDownTween;

    public PromoteButtonWidget PromoteButtonWidget;

    public Action OnOpenConsumablePopup { get; set; }

    public Transform Regiment3dLocator;
    public Regiment3dWidget Regiment3dWidget;

    public Action<Vector3> OnConsumableLockedPressed { get; set; }

    public float CameraDistanceToModel = 5f;

    [Header("Consumables")]
    public GameObject ConsumableAvailableIndicator;
    public GameObject ConsumablesButton;
    public GameObject ConsumablesUnavailableButton;

    public void OnInfoClicked()
    {
      if (OnInfoClickedAction != null)
      {
        OnInfoClickedAction();
      }
    }

    /// <summary>
    /// Combines the Item and Promotion improvement flags, so the grid is asked to show both kinds
    /// of improvement for every regiment it lists.
    /// </summary>
    private RegimentDisplayOptions _regimentOptions = new RegimentDisplayOptions
    {
      ImprovementType = RegimentImprovementType.Item | RegimentImprovementType.Promotion
    };

    /// <summary>
    /// Activation comes first, then the unit stats panel is turned back on, since HideUnitStats may
    /// have left it off.
    /// </summary>
    protected override void OnShow()
    {
      gameObject.SetActive(true);

      ShowUnitStats();
    }

    protected override void OnHide()
    {
      gameObject.SetActive(false);
    }

    public void ShowUnitStats()
    {
      UnitStats.SetActive(true);
    }

    public void HideUnitStats()
    {
      UnitStats.SetActive(false);
    }

    public void UserCanApplyConsumable(bool canApply)
    {
      ConsumableAvailableIndicator.SetActive(canApply);
    }

    public void ShowRegimentsInGrid(IUnityResourceInstantiator uiFactory, List<IRegimentPresenter> regiments)
    {
      RegimentGrid.Show(uiFactory, regiments, _regimentOptions);
    }

    public void OnRecoverAllClick()
    {
      if (OnRecoverAll != null)
      {
        OnRecoverAll();
      }
    }

    public void OnPromoteRegimentClick()
    {
      if (OnPromoteRegiment != null)
      {
        OnPromoteRegiment();
      }
    }


    public void OnOpenConsumablePopupClick()
    {
      if (OnOpenConsumablePopup != null)
      {
        OnOpenConsumablePopup();
      }
    }

    /// <summary>
    /// Passes the world position of the locked consumables button to the handler, so it knows where
    /// that button sits on screen.
    /// </summary>
    public void OnConsumablesUnavailableClick()
    {
      if (OnConsumableLockedPressed != null)
      {
        OnConsumableLockedPressed(ConsumablesUnavailableButton.transform.position);
      }
    }

    public void TeleportToRegiment(IRegimentPresenter regiment)
    {
      RegimentGrid.TeleportScrollViewTo(regiment, teleport: false);
    }

    /// <summary>
    /// A null collection leaves the button as it was.
    /// </summary>
    public void UpdateRecoverAllButton(IRegimentCollection _regimentCollection)
    {
      if (_regimentCollection == null)
      {
        return;
      }

      // The cost is updated only when the collection has recovery data; without it the button
      // keeps its previous cost.
      if (_regimentCollection.Recovery != null)
      {
        RecoverAll.SetCostPresenter(_regimentCollection.Recovery.InstantFinishCost);
      }

      int recoverySoldierCount = _regimentCollection.TotalSoldiersToRecover;

      string description = LocalizationManager.GetLocalizedString("Barracks_RecoverAll");

      // The label text is the localized recover-all string and does not include the soldier count
      // read above.
      if (RecoverAll.Label != null)
      {
        RecoverAll.Label.text = description;
      }
    }
  }
}
