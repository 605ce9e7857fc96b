/*
 * Shows a popup when the player's leaderboard bracket changes, using the shared season-information
 * view. Entry with a bracket key instantiates a copy of the view prefab under the UI root,
 * subscribes to its close button, and fills in the headline, title and description. The close
 * button asks the executor to close the state, and OnExit then hides tooltips and destroys the
 * view. OnEntry and Dispose do nothing, and a close request is always allowed.
 */
using System;

using HeroUI.Presenter;
using HeroUI.Presenter.Observers;
using HeroUI.Presenter.Objects;
using HeroUI.Tooltips;
using UnityEngine;


namespace HeroUI.Screens.WorldMap
{
    public class LeaderboardBracketChangedScreen : IUIStateHandler<string>
    {
        private IUnityResourceInstantiator uiFactory;
        private ITooltipManager tooltipManager;
        private IUIExecutor executor;
        
        public LeaderboardBracketChangedScreen (IUnityResourceInstantiator uiFactory, ITooltipManager tooltipManager, IUIExecutor executor)
        {
            this.uiFactory = uiFactory;
            this.tooltipManager = tooltipManager;
            this.executor = executor;
        }
        
        private SeasonInformationView newSeasonScreenView;
        
        public void OnEntry ()
        {
        }
        
        /// <summary>
        /// Each entry creates a new view instance, and OnExit is what destroys it.
        /// </summary>
        public void OnEntryWithArguments (string bracket)
        {
            var seasonPrefab = ResourcesManager.Instance.Load (LoadingConstants.LEADERBOARD_NEWSEASON_SCREEN) as GameObject;
            var component = seasonPrefab.GetComponent<SeasonInformationView>();
            newSeasonScreenView = UiUtils.DuplicateIntoUIRoot<SeasonInformationView>(component);
            
            newSeasonScreenView.OnCloseButtonClicked += HandleOnCloseButtonClicked;
            
            // The bracket is compared against the localization key produced for bracket 1. A match
            // picks the qualified-for-season texts, and any other bracket picks the generic
            // bracket-changed texts. In both cases the bracket key itself is localized and
            // inserted into the description.
            var isPromotion = bracket.Equals(NamingConventions.Localization.Bracket(1));
            
            if(isPromotion)
            {
                newSeasonScreenView.SetHeadline(LocalizationManager.GetLocalizedString("Season_Qualified_Popup_Headline"));
                newSeasonScreenView.SetTitle(LocalizationManager.GetLocalizedString("Season_Qualified_Popup_Title"));
                newSeasonScreenView.SetDescription(LocalizationManager.GetLocalizedStringWithFormat(
                    "Season_Qualified_Popup_Description", LocalizationManager.GetLocalizedString(bracket)));
            }
            else
            {
                newSeasonScreenView.SetHeadline(LocalizationManager.GetLocalizedString("Bracket_Changed_Popup_Headline"));
                newSeasonScreenView.SetTitle(LocalizationManager.GetLocalizedString("Bracket_Changed_Popup_Title"));
                newSeasonScreenView.SetDescription(LocalizationManager.GetLocalizedStringWithFormat(
                    "Bracket_Changed_Popup_Description", LocalizationManager.GetLocalizedString(bracket)));
            }
        }
        
        /// <summary>
        /// Uses the view created on entry without a null check, so entry must have run first.
        /// </summary>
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
