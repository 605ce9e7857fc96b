/*
 * Info popup for a regiment. Init instantiates the stats screen view under RegimentStatsPosition
 * and wraps it in a RegimentStatsScreen, so it must run before ShowFor is given a non-null
 * regiment. ShowFor activates the popup, stores the regiment and icon, and loads the regiment and
 * its stats. Refresh reruns ShowFor with the stored values, or hides the popup once the regiment's
 * stack size is zero or below.
 */
using System;
using UnityEngine;
using HeroUI.Screens.General;
using HeroUI.Presenter.Objects;

namespace HeroUI.Widgets
{
    public class UnitInfoPopupWidget : UIWidget<UnitInfoPopupWidget>
    {
        public Transform RegimentStatsPosition;
        public UISprite FactionIcon;
        private RegimentStatsScreen statsScreen;

        private IRegimentPresenter _currentlyShownRegiment;
        private string _currentFactionIcon;

        public void Init(IUnityResourceInstantiator uiFactory)
        {
            var statsScreenClone = uiFactory.GetInstance<RegimentStatsScreenView>(RegimentStatsPosition, Vector3.zero);
            statsScreenClone.Initialize(uiFactory);
            statsScreen = new RegimentStatsScreen(statsScreenClone.StatsHeader, uiFactory, statsScreenClone.StatsList);
            statsScreen.ShowRecoveringStacksize = false;
        }

        public void ShowFor(IRegimentPresenter regiment, string factionIcon)
        {
            // The popup is activated even for a null regiment, and then the previous content stays
            // on screen.
            gameObject.SetActive(true);
            if (regiment != null) {
                _currentFactionIcon = factionIcon;
                _currentlyShownRegiment = regiment;

                statsScreen.LoadRegiment(regiment);
                statsScreen.SetStats(regiment.Stats);
                // An empty or null icon leaves the previous faction sprite in place.
                if (!String.IsNullOrEmpty(factionIcon)) {
                    FactionIcon.spriteName = factionIcon;
                }
            }
        }

        /// <summary>
        /// Needed in case the is a transport module upgrade while the Unitinfo is visible.
        /// </summary>
        public void Refresh() 
        {
            if (IsShown()) {
                // This needs an earlier ShowFor with a non-null regiment; otherwise the stored
                // regiment is null.
                if (_currentlyShownRegiment.CurrentStackSize <= 0) {
                    Hide();
                }
                else {
                    ShowFor(_currentlyShownRegiment, _currentFactionIcon);
                }
            }
        }


        public bool IsShown()
        {
            // Checks activeSelf only, so the result can be true while a parent is inactive.
            return gameObject.activeSelf;
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }


        public bool IsVisible()
        {
            // Same check as IsShown.
            return gameObject.activeSelf;
        }
    }
}
