/*
 * Popup that lists regiment portraits so the player can pick one. Setup clears the existing
 * portraits and creates one per regiment id, then shows itself. Each portrait is wired so a click
 * passes its regiment to the selection callback and closes the popup. Hiding calls the hidden
 * callback, then deactivates and destroys the popup object, so each instance serves one pick.
 */
using System;
using System.Collections.Generic;

using HeroLinq;

using UnityEngine;

using HeroUI.Presenter.Objects;
using HeroUI.Widgets;

namespace HeroUI.Screens.BrigandIsland.Widgets
{
    public class PickRegimentPopup : BaseScreenView, IPopup
    {
        #region IPopupImplementation

        public System.Action OnHidden { get; set; }

        #endregion

        public UIGrid portraitGrid;

        private System.Action<IRegimentPresenter> selectRegiment;

        private BattleView.BattleResultsInfo result;

        public void SetupRegimentsForMedals(ScreenServices screenServices, BattleView.BattleResultsInfo result, System.Action<IRegimentPresenter> selectRegiment, RegimentDisplayOptions options)
        {
            // Offers only the regiments in the battle results that belong to the current player,
            // passed on by their ids.
            Setup(screenServices, result.GetUnits().Values.Where(reg => reg.PlayerId == GameFlowManager._PlayerState.uuid).Select(r => r.Id), selectRegiment, options);
        }

        public void Setup(ScreenServices screenServices, IEnumerable<string> regimentIds, System.Action<IRegimentPresenter> selectRegiment, RegimentDisplayOptions options)
        {
            Clear();
            this.selectRegiment = selectRegiment;
            foreach (string regimentId in regimentIds)
            {
                CreatePortrait(screenServices, regimentId, options);
            }

            Show();
        }

        protected override void OnShow()
        {
        }

        protected override void OnHide()
        {
            if (OnHidden != null)
            {
                OnHidden();
            }

            // Deactivated before the destroy call, because Unity destroys objects only at the end
            // of the frame.
            gameObject.SetActive(false);
            // Destroy panel if popup doesn't animate out
            UnityEngine.Object.Destroy(gameObject);
        }

        private void Clear()
        {
            if (portraitGrid != null)
            {
                // Destroys every existing portrait so repeated setups do not stack old ones.
                foreach (Transform child in portraitGrid.GetChildList())
                {
                    NGUITools.Destroy(child.gameObject);
                }
            }
        }

        private void CreatePortrait(ScreenServices screenServices, string regimentId, RegimentDisplayOptions options)
        {
            RegimentPortraitWidget portrait = screenServices.UiFactory.CreateInstanceFromPath<RegimentPortraitWidget>(LoadingConstants.BRIGAND_ISLAND_MEDAL_REGIMENT_PORTRAIT, portraitGrid.transform);

            IRegimentPresenter presenter = screenServices.ViewPresenter.GetRegiment(regimentId);
            portrait.Show(presenter, options);

            UIButton button = portrait.GetComponent<UIButton>();
            // The selection callback runs before Close, so it receives the regiment while the
            // popup still exists.
            button.onClick.Add(new EventDelegate(() =>
                {
                    selectRegiment(presenter);
                    Close();
                }));
            // Repositioning after each add keeps the grid laid out as portraits arrive.
            portraitGrid.Reposition();
        }

        public void Close()
        {
            Hide();
        }

        public bool IsShown
        {
            get
            {
                // The null comparison uses Unity's overloaded operator, so a destroyed popup
                // reports false instead of throwing.
                return this != null && gameObject.activeInHierarchy && IsActive;
            }
        }

        public bool CanCloseWithBackButton
        {
            get
            {
                return true;
            }
        }
    }
}
