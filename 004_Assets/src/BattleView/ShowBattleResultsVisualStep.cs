/*
 * Drives one regiment's portrait on the battle results screen. Init places it in a column under a
 * pivot, fills the stack-size label and resets the XP label to zero. AnimateXP later eases the XP
 * slider and the gained-XP text in a coroutine, while ChangeBorder and ChangeRank let the results
 * screen and the level-up step redraw the frame and rank. A click opens a tooltip through the
 * manager passed to Init, so Init must run first.
 */
using BattleExtension;
using BattleLogic.Units;
using BattleView;
using HeroUI;
using HeroUI.Rewards;
using HeroUI.Tooltips;
using HeroUI.Widgets;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BattleView{
/// <summary>
/// Shows Battle Results. This could be used from multiple combat interactors (PVE, PVP).
/// </summary>
public class BattleResultsPortrait : ARegimentPortraitWidgetWrapper
{
    public AnimationCurve _valueCurve;
    public AnimationCurve _scaleCurve;
    public Animator _animator;
    public BattleResultsAnimEvent _animationEvent;

    public UILabel _xpLabel;
    public UISlider _xpProgressSlider;
    public UISlider _xpPreviewSlider;

    public UIButton Button;

    private ITooltipManager _tooltipManager;
    private bool _isLevelUp;
    private int _xp;

    private BattleView.StackSize.AmountLabelAnimator _stackSizeAnimator;
   
    private HeroUI.Presenter.Objects.IRegimentPresenter _regiment;

    public GameObject _levelUpWidget;
    public UILabel _levelUpTitle;
    public UILabel _levelUpRank;

    public void Init(
        HeroUI.Presenter.Objects.IRegimentPresenter regimentPresenter, 
        ITooltipManager tooltipManager, 
        IUnityResourceInstantiator uiFactory, 
        int order, int xp, bool isLevelup, 
        Transform parent, 
        BattleResultsPortraitDisplayOptions resultPortraitdisplayOptions, 
        RegimentDisplayOptions regimentPortraitDisplayOptions){

        this.transform.SetParent(parent, false);
        // Each portrait sits 60 units below the previous one: order 0 is at y 0 and order 2 at y
        // -120.
        this.transform.localPosition = new Vector3(0, order * (-60), 0);

        _tooltipManager = tooltipManager;
        _xp = xp;
        _isLevelUp = isLevelup;
        _regiment = regimentPresenter;

        Button.isEnabled = !resultPortraitdisplayOptions.DisableCollider;

        Show(uiFactory, regimentPresenter, regimentPortraitDisplayOptions);

        portrait.amountLabel.text = regimentPresenter.CurrentStackSize.ToString();
        // Recovering regiments get a distinct fixed label color; all others stay white.
        if(!regimentPresenter.IsRecovering){
            portrait.amountLabel.color = new Color(1f,1f,1f);
        }else{
            portrait.amountLabel.color = new Color(0.8980392f,0.3019608f,0f);
        }

        // Starts at 0 gained XP; XPInterpolateAnim counts it up from there.
        _xpLabel.text = LocalizationManager.GetLocalizedStringWithFormat(NamingConventions.Localization.BattleEndXPDisplay(), 0);
        _xpLabel.color = Color.white;
    }

    public void Show()
    {
        this.gameObject.SetActive(true);
    }

    public void ChangeBorder(string rarity, string border)
    {
        portrait.ChangeBorder(rarity, border);
    }

    public void ChangeRank(string rankName)
    {
        _levelUpRank.text = rankName;
    }

    /// <summary>
    /// Animate the change from the old to the new XP value
    /// </summary>
    /// <param name="valueFrom">Start XP</param>
    /// <param name="valueTo">End XP</param>
    public void AnimateXP(int xpToReachCurrentLevel, int valueFrom, int valueTo, int xpToReachNextLevel)
    {
        // Equal values start no coroutine, so the label stays at 0 and no level-up text appears.
        // Otherwise the animation runs for 1.5 seconds.
        if (valueFrom != valueTo)
        {
            StartCoroutine(XPInterpolateAnim(_xpProgressSlider, _xpPreviewSlider, _xpLabel, xpToReachCurrentLevel, valueFrom, valueTo, xpToReachNextLevel, 1.5f));
        }
    }

    void Update()
    {
    }

    public override void HandleOnClicked(RegimentPortraitWidget widget)
    {
        base.HandleOnClicked(widget);
        HandleOnClick();
    }

    public void HandleOnClick()
    {
        _tooltipManager.CreateTooltipIfNecessary(this.Regiment, this.transform.position);
    }

    private IEnumerator XPInterpolateAnim(UISlider progressSlider, UISlider previewSlider, UILabel label, int xpToReachCurrentLevel, int valueFrom, int valueTo, int valueMax, float duration)
    {
        float elapsed = 0f;
        // The preview slider jumps straight to the final fraction of the current level's span
        // while the progress slider catches up. Example: with a level span of 100 to 200 XP and a
        // move from 120 to 170, preview is set to 0.7 and progress eases from about 0.2 to 0.7.
        previewSlider.value = (float)(valueTo - xpToReachCurrentLevel) / (float)(valueMax - xpToReachCurrentLevel);
 
        while (elapsed < duration)
        {
            elapsed += Time.deltaTime;

            // Both values share one eased factor, and SmoothStep clamps it to 0..1, so the frame
            // where elapsed passes duration lands exactly on valueTo and _xp.
            float interpTotalXp = Mathf.Lerp(valueFrom, valueTo, Mathf.SmoothStep(0f, 1f, elapsed / duration));
            // The label counts up the _xp given to Init, not valueTo minus valueFrom.
            float interpGainedXp = Mathf.Lerp(0, _xp, Mathf.SmoothStep(0f, 1f, elapsed / duration));
            float percentage = (interpTotalXp - xpToReachCurrentLevel) / (valueMax - xpToReachCurrentLevel);

            label.text = LocalizationManager.GetLocalizedStringWithFormat(NamingConventions.Localization.BattleEndXPDisplay(), (int)interpGainedXp);

            progressSlider.value = percentage;

            yield return new WaitForEndOfFrame();
        }

        // After a level-up, the XP text is replaced by the level-up message in white.
        if (_isLevelUp)
        {
            label.text = LocalizationManager.GetLocalizedString(NamingConventions.Localization.BattleEndLevelUpDisplay());
            label.color = NGUIText.ParseColor24("ffffff", 0);
        }
    }
}
}
