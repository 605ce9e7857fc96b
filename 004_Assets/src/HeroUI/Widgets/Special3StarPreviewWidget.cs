/*
 * When clicked, opens a tooltip for a new 3-star presenter at the widget's position. The tooltip
 * manager must first have been stored by Show.
 */
using HeroUI.Presenter.Objects;
using HeroUI.Tooltips;
using UnityEngine;

namespace HeroUI.Widgets
{
    public class Special3StarPreviewWidget : HeroUIWidget
    {
        private ITooltipManager tooltipManager;

        public void Show(ITooltipManager tooltipManager)
        {
            this.tooltipManager = tooltipManager;
        }

        public void HandleOnClicked()
        {
            Special3StarPresenter special3StarPresenter = new Special3StarPresenter();

            // The cast makes the tooltip manager receive the presenter typed as
            // ISpecial3StarPresenter.
            tooltipManager.CreateTooltipIfNecessary((ISpecial3StarPresenter)special3StarPresenter, transform.position);
        }
    }
}
