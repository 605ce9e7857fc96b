/*
 * Popup that shows a season's headline, title and description; each setter skips a label that is
 * not assigned. The close button only invokes OnCloseButtonClicked, leaving the subscriber to hide
 * the view through Close, and hiding destroys the view.
 */
using System;
using UnityEngine;

public class SeasonInformationView : BaseScreenView, HeroUI.IPopup
{
	public UIButton CloseButton;
	public UILabel Description;
	public UILabel Title;
	public UILabel Headline;
	public UISprite SeasonIllustration;

	private bool _isShown;

	public Action OnCloseButtonClicked;

	public void Close()
	{
		Hide();
	}

	public bool IsShown { get { return _isShown; } }

	public bool CanCloseWithBackButton { get { return true; } }

	/// <summary>
	/// Does nothing without a subscriber; the view does not hide itself here.
	/// </summary>
	public void CloseButtonClicked()
	{
		if(OnCloseButtonClicked != null)
		{
			OnCloseButtonClicked();
		}
	}


	public void SetHeadline(string value){
		if(Headline != null ){
			Headline.text = value;
		}
	}

	public void SetTitle(string value){
		if(Title != null ){
			Title.text = value;
		}
	}

	public void SetDescription(string value){
		if(Description != null ){
			Description.text = value;
		}
	}

	protected override void OnShow()
	{
		_isShown = true;
	}

	protected override void OnHide()
	{
		_isShown = false;

		Destroy(this.gameObject);
	}
}
