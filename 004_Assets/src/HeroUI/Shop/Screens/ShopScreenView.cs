using System;
using UnityEngine;

namespace HeroUI.Shop.Screens
{
    // The shop panel: the grid that holds the offers, and its close button.
    public class ShopScreenView : MonoBehaviour
    {
        public UIGrid ItemGrid;

        /// <summary>
        /// This is assigned in code by ShopScreen. NonSerialized keeps Unity from serializing the
        /// delegate and showing it in the inspector.
        /// </summary>
        [NonSerialized]
        public Action OnCloseButtonClicked;

        public void HandleOnCloseButtonClicked()
        {
            // Clicks before the owner has wired the action are ignored.
            if (OnCloseButtonClicked != null)
            {
                OnCloseButtonClicked();
            }
        }
    }
}
