/*
 * Holds the inspector references used by the regiment promotion screen, including reward widgets,
 * stat widgets, tweens and anchor transforms. It adds plain show and hide by activating or
 * deactivating the object, and it forwards the close button to an Action the owner assigns, doing
 * nothing if none is set.
 */
using System;
using HeroUI.Presenter.Objects;
using HeroUI.Widgets;
using UnityEngine;

namespace HeroUI.Screens.Barracks
{
  public  class RegimentPromotionScreenView : ASkippableScreen
  {
    public PromotionRarityRewardWidget RarityRewardWidget;
    public PromotionAbilityRewardWidget AbilityRewardWidget;
    public Transform RegimentPortraitPivot;
    public AnimatedRegimentStatWidget[] StatWidgets;
    public Action OnCloseButtonClicked;

    public Transform DroppingStarTransform;
    public UIPanel StatWidgetsContainer;
    public EnableOnEvent DroppingStarEnableOnEvent;
    public TweenAlpha CloseScreenAlphaTween;
    public GameObject ConfirmButton;
    public Transform CenterWidgetStart;
    public Transform CenterWidgetEnd;
    public UISprite RegimentBackground;
    public void Show()
    {
      gameObject.SetActive(true);
    }

    public void Hide()
    {
      gameObject.SetActive(false);
    }

    public void HandleOnCloseButtonClicked()
    {
      if (OnCloseButtonClicked != null)
      {
        OnCloseButtonClicked();
      }
    }
  }
}
