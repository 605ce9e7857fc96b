/*
 * Popup showing season-end rewards: medal icons with amounts, title, season, description, and a
 * chest background chosen by bracket number. ShowMedals places each reward in the slot at its
 * type's position in MedalTypes. SetBackgroundMaterial picks a material by bracket, or shows the
 * illustration when none fits. The close button forwards to OnCloseButtonClicked, and hiding
 * destroys the view.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SeasonRewardView : BaseScreenView, HeroUI.IPopup {
	public UIButton CloseButton;

	private bool _isShown;

	public Action OnCloseButtonClicked;

    public GameObject MedalsPivot;
    public UIGrid MedalsRoot;
    public GameObject[] Medals;
    public UILabel[] MedalLabels;

    public UILabel Title;
    public UILabel SeasonLabel;
    public UILabel Description;

    public Material[] Materials;
    public SkinnedMeshRenderer ChestBackground;
    public GameObject Illustration;

    /// <summary>
    /// Returns -1 when the supply type is not a medal type; ShowMedals skips such rewards.
    /// </summary>
    private int IndexOfMedal(Reward medal) {
        return Array.IndexOf(NamingConventions.MetaGameConstants.MedalTypes, medal.SupplyType);
    }

    public void HideMedals() {
        if (MedalsPivot != null) {
            MedalsPivot.gameObject.SetActive(false);
        }
    }

    public void ShowMedals(IEnumerable<Reward> medals) {
        if (MedalsPivot != null) {
            MedalsPivot.gameObject.SetActive(true);
        }

        if(Medals != null && MedalLabels != null) {
            // Hides every slot first, so only this call's rewards show. If two rewards share a
            // type, the later amount overwrites the label.
            foreach(var medal in Medals) {
                medal.SetActive(false);
            }
            foreach(var medal in medals) {
                var supplyIndex = IndexOfMedal(medal);
                if (Medals.Length > supplyIndex && MedalLabels.Length > supplyIndex && supplyIndex >= 0) {
                    Medals[supplyIndex].SetActive(true);
                    MedalLabels[supplyIndex].text = medal.Amount.ToString();
                }
            }
        }
    }

    public void SetBackgroundMaterial(int bracket) {
        // Bracket 2 uses Materials[0], bracket 3 uses Materials[1], and so on. A bracket below 2
        // or past the array, or a missing renderer, shows the illustration instead; e.g. with 3
        // materials, bracket 5 gives index 3, which is out of range.
        if (ChestBackground != null && Materials != null && Materials.Length > bracket - 2 && bracket >= 2) {
            ChestBackground.material = Materials[bracket-2];
            Illustration.SetActive(false);
        } else {
            Illustration.SetActive(true);
        }
    }

    public void SetTitle(string title) {
        if (Title != null) {
            Title.text = title;
        }
    }

    public void SetSeason(string season) {
        if(SeasonLabel != null) {
            SeasonLabel.text = season;
        }
    }

    public void SetDescription(string desc) {
        if (Description != null) {
            Description.text = desc;
        }
    }

	public void CloseButtonClicked()
	{
		if(OnCloseButtonClicked != null)
		{
			OnCloseButtonClicked();
		}
	}

	public void Close()
	{
		Hide();
	}

	public bool IsShown { get { return _isShown; } }

	public bool CanCloseWithBackButton { get { return true; } }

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
