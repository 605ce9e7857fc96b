
/*
 * Shows a regiment as Locked until a regiment purchase is reported to it, and from then on uses
 * the base state check.
 */
using BattleLogic.Units;

using HeroUI.Presenter.Objects;
using HeroUI.Presenter.Observers;

using UnityEngine;

namespace HeroUI.Presenter.Objects
{
    /*
     * Decorator to lock the regiment
     */
    public class DecoratedLockedRegimentPresenter : RegimentPresenter
    {
        /// <summary>
        /// Every instance starts locked.
        /// </summary>
        private bool isLocked = true;

        public DecoratedLockedRegimentPresenter(StatefulRegiment regiment, RegimentTemplate template, IPresenterSource source)
            :base(regiment, template, source)
        {
        }

        protected override RegimentState CheckRegimentState()
        {
            if(isLocked)
            {
                return RegimentState.Locked;
            }
            else
            {
                return base.CheckRegimentState();
            }
        }

        public override void OnRegimentPurchase(string regimentId)
        {
            // Cleared for any purchase notification, whatever the regiment id. It is cleared
            // before the base call, so anything the base recomputes already sees the regiment
            // unlocked.
            isLocked = false;

            base.OnRegimentPurchase(regimentId);
        }
    }
}
