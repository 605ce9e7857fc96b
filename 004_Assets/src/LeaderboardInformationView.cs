/*
 * Information popup with season and all-time panels. CloseButtonClicked only raises
 * OnCloseButtonClicked and Close only hides; hiding clears the shown flag and destroys the game
 * object, so each instance is shown once.
 */
using System;
using UnityEngine;

public class LeaderboardInformationView : BaseScreenView, HeroUI.IPopup {
	
	public UILabel	Title;
	public UIButton CloseButton;
	
	public GameObject SeasonsInfo;
	public GameObject AllTimeInfo;
	
	private bool _isShown;
	
	public Action OnCloseButtonClicked;

	public void Close(){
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
        if (OnCloseButtonClicked != null) OnCloseButtonClicked();
    }

    protected override void OnShow()
    {
        _isShown = true;
    }

    protected override void OnHide()
    {
        _isShown = false;
        Destroy(gameObject);
	}
}
