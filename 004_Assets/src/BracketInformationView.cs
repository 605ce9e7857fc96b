/*
 * Popup that shows one bracket's info panel, its localized title and a grid of reward preview
 * widgets. Init must run first: it builds the tooltip pool and the manager that the widgets share,
 * and it creates the widget list. ShowRewardPreviews disposes the previous widgets, switches to
 * the bracket, creates one widget per presenter inside the grid, lays the grid out and shows the
 * popup. Hiding destroys the tooltip manager and the whole game object.
 */
using System;
using System.Collections.Generic;
using HeroUI;
using HeroUI.Presenter.Objects;
using HeroUI.Tooltips;
using HeroUI.Widgets;
using UnityEngine;

public class BracketInformationView : BaseScreenView, IPopup {
	public UIButton CloseButton;
	public UILabel TitleLabel;
	public UIGrid RewardsGrid;
	public GameObject[] BracketInfo;
	
	private bool _isShown;
    private IUnityResourceInstantiator uiFactory;
	private ITooltipManager tooltipManager;
	private TooltipPool tooltipPool;

    public Action OnCloseButtonClicked;

    private List<RewardPreviewWidget> displayedRewards;

	public void Close(){
        // The callback fires before Hide, so listeners run while the popup is still marked as
        // shown.
        if (OnCloseButtonClicked != null) OnCloseButtonClicked();
        Hide();
    }

    public bool IsShown
    {
        get { return _isShown; }
    }

    public bool CanCloseWithBackButton
    {
        get { return true; }
    }

    public void CloseButtonClicked()
    {
        Close();
    }

	protected override void OnShow()
    {
        _isShown = true;
    }

    protected override void OnHide()
    {

        _isShown = false;
		tooltipManager.Destroy();
		tooltipManager = null;
        Destroy(gameObject);
	}
	
	/// <summary>
	/// Matches every element, so RemoveAll empties the list once its widgets are disposed.
	/// </summary>
	private static Predicate<RewardPreviewWidget> bpm = when => true;

    public void ClearRewardWidgets(){
        if(displayedRewards != null){
            foreach(RewardPreviewWidget r in displayedRewards){
                r.Dispose();
            }
            displayedRewards.RemoveAll(bpm);
        }
    }

    public void Init(IUnityResourceInstantiator factory){
        uiFactory = factory;
		tooltipPool = new TooltipPool(uiFactory);
		tooltipManager = new BattleBriefingTooltipManager(uiFactory, tooltipPool);

        ClearRewardWidgets();
        displayedRewards = new List<RewardPreviewWidget>();
    }

    public void SetupBracket(int bracket)
    {
	    for (var i = 0; i < BracketInfo.Length; i++)
	    {
		    // Bracket is 1-based: bracket 2 activates BracketInfo[1] and deactivates the rest,
		    // while 0 or a value above the array length leaves every panel inactive.
		    BracketInfo[i].SetActive(i == bracket - 1);
	    }
	    TitleLabel.text = LocalizationManager.GetLocalizedString(NamingConventions.Localization.Bracket(bracket));
    }

	public void ShowRewardPreviews(IEnumerable<IRewardPreviewPresenter> rewards, int bracket) {
        ClearRewardWidgets();

        SetupBracket(bracket);

        if(rewards != null){
			RewardPreviewWidget rewardWidget;
			var rewardsGridTransform = RewardsGrid.transform;
			foreach(IRewardPreviewPresenter rp in rewards) {
                rewardWidget = uiFactory.GetInstance<RewardPreviewWidget>(rewardsGridTransform);
				rewardWidget.Init(uiFactory, tooltipManager);
				rewardWidget.Show(rp, NamingConventions.Localization.Bracket(bracket));
                displayedRewards.Add(rewardWidget);
            }
        }
			
		// Layout is recomputed only after every widget has been added to the grid.
		RewardsGrid.Reposition();

        Show();
	}
}
