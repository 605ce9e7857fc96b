/*
 * Shows one expedition slot in one of four visual states and can hold the regiment picked for it.
 * Show derives the state from whether the slot is locked, whether it can be unlocked, and whether
 * Regiment is set, so a regiment picked earlier survives a later Show refresh. SelectRegiment
 * creates the portrait on first use with the services stored by Show, so Show must run first.
 */
using HeroUI.Presenter.Objects;
using UnityEngine;

namespace HeroUI.Widgets
{
    public class ExpeditionSlotWidget : HeroUIWidget
    {
        public GameObject StatePickable;
        public GameObject StatePicked;
        public GameObject StateLocked;
        public GameObject StateBuyable;
        public UILabel UnlockGoalLabel;
        public ButtonWithCostWidget BuyButton;
        public Transform PortraitAnchor;

        private ScreenServices services;
        
        private RegimentPortraitWidget RegimentPortraitWidget;
        
        public IExpeditionSlotPresenter Slot { get; private set; }
        
        public IRegimentPresenter Regiment { get; set; }

        public void Show(ScreenServices services, IExpeditionSlotPresenter slot)
        {
            this.services = services;
            Slot = slot;

            // At most one of the four flags is true. A state other than Unlocked or Locked sets
            // all four to false.
            var isPickable = slot.State == ExpeditonSlotState.Unlocked && Regiment == null;
            var isPicked = slot.State == ExpeditonSlotState.Unlocked && Regiment != null;
            bool isLocked = slot.State == ExpeditonSlotState.Locked && !slot.CanUnlock;
            bool isBuyable = slot.State == ExpeditonSlotState.Locked && slot.CanUnlock;
            
            if (StatePickable != null)
            {
                StatePickable.SetActive(isPickable);
            }
            if (StatePicked != null)
            {
                StatePicked.SetActive(isPicked);
            }

            if (StateLocked != null)
            {
                StateLocked.SetActive(isLocked);
            }

            if (StateBuyable != null)
            {
                StateBuyable.SetActive(isBuyable);
            }

            // The goal label is only rewritten when a goal exists; a GoalExpeditions of zero
            // leaves the old text in place. The formatted number is NeededExpeditions, not the
            // goal itself.
            if (UnlockGoalLabel != null && slot.GoalExpeditions != 0)
            {
                UnlockGoalLabel.text = LocalizationManager.GetLocalizedStringWithFormat(NamingConventions.Localization.SlotUnlockGoal, slot.NeededExpeditions);
            }

            if (BuyButton != null)
            {
                BuyButton.SetCostPresenter(slot.Cost);
            }
        }

        public void SelectRegiment(IRegimentPresenter regiment)
        {
            Regiment = regiment;

            // The portrait is created once and then reused; later calls only reshow it or hide it.
            if (RegimentPortraitWidget == null)
            {
                RegimentPortraitWidget = services.UiFactory.GetInstance<RegimentPortraitWidget>(PortraitAnchor, Vector3.zero);
            }

            if (regiment != null)
            {
                RegimentPortraitWidget.Show(regiment,
                new RegimentDisplayOptions
                {
                    DisableCollider = true,
                    KeepImprovementHidden = true
                },
                false);
                RegimentPortraitWidget.gameObject.SetActive(true);
            }
            else
            {
                RegimentPortraitWidget.gameObject.SetActive(false);
            }

            // These two state objects are used without null checks here, so any slot that receives
            // a regiment needs both of them assigned.
            StatePickable.SetActive(regiment == null);
            StatePicked.SetActive(regiment != null);
        }  
    }
}
