/*
 * A plain class owning one RegimentPortraitWidget for a promotion reward. Show builds the portrait
 * without collider, progress bar, or improvement or recovering markers, then hides its last lit
 * star and keeps it in LastVisibleStar. Dispose releases the portrait.
 */
using System.Linq;
using HeroUI.Presenter.Objects;
using UnityEngine;

namespace HeroUI.Widgets
{
    public class PromotionRewardRegimentPortraitWidget : IUIWidget
    {
        RegimentPortraitWidget portrait;
        private GameObject lastVisibleStar;
        public  GameObject LastVisibleStar { get { return lastVisibleStar; } }

        public void Show(IUnityResourceInstantiator uiFactory, IRegimentPresenter regiment, Transform portraitContainer)
        {
            var options = new RegimentDisplayOptions
            {
                DisableCollider = true,
                KeepImprovementHidden = true,
                ProgressBar = false,
                HideRecovering = true
            };
            // Each Show disposes the previous portrait first, so repeated calls keep a single
            // instance.
            if (portrait != null)
            {
                portrait.Dispose();
            }
            portrait = uiFactory.GetInstance<RegimentPortraitWidget>(portraitContainer, Vector3.zero);
            portrait.transform.localScale = Vector3.one;
            portrait.Show(regiment, options, false);

            SaveLastStarAndTurnInvisible();
        }

        private void SaveLastStarAndTurnInvisible()
        {
            if(portrait == null)
                return;
            // Takes the last active star: if stars 0-2 of five are lit, star 2 is stored and
            // hidden, leaving two visible. If none is lit, it stays null.
            lastVisibleStar = portrait.starRatings.LastOrDefault(star => star.activeSelf);
            if (lastVisibleStar != null)
                lastVisibleStar.SetActive(false);
        }

        private void TUrnLastStarVisible()
        {
            if (lastVisibleStar == null)
                return;
            lastVisibleStar.SetActive(true);
        }

        public void Dispose()
        {
            if (portrait != null)
            {
                portrait.Dispose();
                portrait = null;
            }
        }
    }
}
