/*
 * Holds references for the daily login rewards screen and exposes show, hide and close. Closing is
 * forwarded to OnCloseRequest if one is set. Hide also restores the unselected visual state, so
 * the screen starts unselected each time it is shown again.
 */
using System;
using HeroLinq;
using HeroUI.Presenter.Objects;
using HeroUI.Widgets;
using UnityEngine;

namespace HeroUI.Screens.DailyLoginRewardsScreen
{
  public class DailyLoginRewardsScreenView : MonoBehaviour
  {
    [Header("DailyLoginRewardsScreenView")] public UILabel TitleLabel;
    public UIGrid Grid;
    public UIScrollView ScrollView;
    public DetailedRewardInformationWidget DetailedInfoWidget;
    public GameObject SelectedState;
    public GameObject UnselectedState;

    public UITweener BuildUpTween;
    public UITweener BuildDownTween;

    public UILabel CollectLabel;

    #region Actions

    [NonSerialized]
    public Action OnCloseRequest;

    #endregion

    public void Show()
    {
      gameObject.SetActive(true);
    }

    public void Hide()
    {
      gameObject.SetActive(false);

      SelectedState.SetActive(false);
      UnselectedState.SetActive(true);
    }

    public void OnCloseClicked()
    {
      if (OnCloseRequest != null)
      {
        OnCloseRequest();
      }
    }
  }
}
