/*
 * Keeps the rewards grid reference and relays a close-button click to OnCloseButtonClicked when
 * one is assigned.
 */
using UnityEngine;
using System;

public class ShireLiberationRewardScreenView : MonoBehaviour 
{
    public UIGrid RewardsGrid;
    public Action OnCloseButtonClicked;

    public void CloseButtonClicked()
    {
        if(OnCloseButtonClicked != null )
            OnCloseButtonClicked();
    }
}
