/*
 * Unity component that fills its title, description and button labels with already-localized text.
 * It raises OnCloseButtonClicked when its close handler runs. Show does not set that action, so
 * callers assign the public field themselves.
 */
using HeroUI;
using System;
using UnityEngine;

public class NotificationPopup : MonoBehaviour
{
    public UILabel Title;
    public UILabel Description;
    public UILabel ButtonText;
    public Action OnCloseButtonClicked;

    public void Show( string localizedTitle, string localizedDescription, string localizedButtonText)
    {
        Title.text = localizedTitle;
        Description.text = localizedDescription;
        ButtonText.text = localizedButtonText;
    }

    public void CloseButtonClicked()
    {
        // With no action assigned, clicking close does nothing.
        if(OnCloseButtonClicked != null)
        {
            OnCloseButtonClicked();
        }
    }

}
