/*
 * Shows the start-of-season popup on the shared season-information view. Entry with a season id
 * creates a copy of the prefab under the UI root, wires its close button to close the state, and
 * fills the title, headline and description from localization. OnExit hides tooltips and destroys
 * the view. A close request is always allowed.
 */
using System;

using HeroUI.Presenter;
using HeroUI.Presenter.Observers;
using HeroUI.Presenter.Objects;
using HeroUI.Tooltips;
using UnityEngine;


namespace HeroUI.Screens.WorldMap
{

    public class LeaderboardNewSeasonScreen : IUIStateHandler<string>
    {
        private IUnityResourceInstantiator uiFactory;
        private ITooltipManager tooltipManager;
        private IUIExecutor executor;
        
        
        public LeaderboardNewSeasonScreen (IUnityResourceInstantiator uiFactory, ITooltipManager tooltipManager, IUIExecutor executor)
        {
            this.uiFactory = uiFactory;
            this.tooltipManager = tooltipManager;
            this.executor = executor;
        }
        

        private SeasonInformationView newSeasonScreenView;

        public void OnEntry ()
        {
        }

        public void OnEntryWithArguments (string season)
        {

            var seasonPrefab = ResourcesManager.Instance.Load (LoadingConstants.LEADERBOARD_NEWSEASON_SCREEN) as GameObject;
            var component = seasonPrefab.GetComponent<SeasonInformationView>();
            newSeasonScreenView = UiUtils.DuplicateIntoUIRoot<SeasonInformationView>(component);

            newSeasonScreenView.OnCloseButtonClicked += HandleOnCloseButtonClicked;

            // The localized season name is used both as the title and as the format argument of
            // the fallback description.
            string localizedSeasonName = LocalizationManager.GetLocalizedString (NamingConventions.Localization.Season(season));
            
            newSeasonScreenView.SetTitle(localizedSeasonName);
            newSeasonScreenView.SetHeadline(LocalizationManager.GetLocalizedString("LeaderboardPopup_SeasonStart_Title"));

            // A season-specific description is looked up with an empty-string default. When it is
            // missing or empty, the generic season-start text, formatted with the season name, is
            // used instead. So a season without its own description key still gets a description.
            string description = LocalizationManager.GetLocalizedString (NamingConventions.Localization.SeasonDescription(season), string.Empty);
            if (string.IsNullOrEmpty (description)) {
                description = LocalizationManager.GetLocalizedStringWithFormat("LeaderboardPopup_SeasonStart_Description",
                    localizedSeasonName);
            }
            
            newSeasonScreenView.SetDescription (description);
            
        }
        
        
        public void OnExit (bool IsReentry)
        {
            tooltipManager.HideCurrentTooltip();
            UnityEngine.Object.Destroy(newSeasonScreenView.gameObject);
            newSeasonScreenView = null;
        }

        public bool CloseRequest ()
        {
            return true;
        }
        
        
        
        private void HandleOnCloseButtonClicked ()
        {
            executor.CloseState ();
        }
        
        public void Dispose ()
        {
        }
    }
}
