/*
 * Defines three tutorial batches for the barracks. Each is an ATutorialBatchConfig subclass that
 * fills in its batch through overridden hooks: it writes the inherited _batchId, adds triggers
 * with AddTrigger, and appends steps to the inherited _batch. Steps are built by fluent builders
 * whose chains end in CreateAndAddToBatch(_batch), so steps join the batch in the order the chains
 * run. The promotion and unlock batches aim a TutorialArrowHolder at a named UI element and pass
 * that same name to SetBlockingForceButtonPress. The reinforcement batch only sets an id and
 * triggers.
 */
namespace Tutorial
{
    using UnityEngine;

    internal class TutorialConfigBarracksAffordableRegimentPromotion : Configuration.ATutorialBatchConfig
    {
        public TutorialConfigBarracksAffordableRegimentPromotion(int prio)
            : base(prio)
        {
        }

        protected override void SetId() { _batchId = "TutorialConfigBarracksAffordableRegimentPromotion"; }

        protected override void SetTriggers()
        {
            // The state is passed as text through the enum's ToString, which yields the member
            // name. Renaming HeroUI.State.Barracks therefore changes the string this trigger
            // receives.
            AddTrigger(new Tutorial.Triggers.TutorialTriggerEntryPoint(TutorialEntryPoint.ChangedUIState, HeroUI.State.Barracks.ToString()));
            AddTrigger(new Tutorial.Triggers.TriggerCanAffordARegimentPromotionWithShards());
        }

        protected override void SetPreAndPostConditions() { }

        protected override void SetCancelCriterias()
        {
            // The base cancel rules are kept first, and then leaving the Barracks state is added.
            // Dropping the base call would lose whatever the base version sets up.
            base.SetCancelCriterias();
            SetCancelOnExitFromState(HeroUI.State.Barracks, false);
        }


        protected override void SetSteps()
        {
            var tutorialArrowHolder = new Tutorial.Views.TutorialArrowHolder(180);

            // One string serves as both step id and text, and "Button" is both the arrow's target
            // and the name given to SetBlockingForceButtonPress. The step also carries a
            // precondition that selects regiment PIK_1 in the barracks.
            new Steps.BlockingTutorialStepArrowIn2dBuilder("PromoteRegiment_Tutorial1_PromotePikes", false, tutorialArrowHolder, "Button")
                .SetText("PromoteRegiment_Tutorial1_PromotePikes")
                .SetBlockingForceButtonPress("Button")
                .SetMessageBoxPosition(Steps.MessageBoxPosition.Center)
                .AddPrecondition(new Preconditions.SelectRegimentInBarracksPrecondition("PIK_1"))
                .CreateAndAddToBatch(_batch);
        }
    }


    internal class TutorialConfigBarracksAffordableRegimentUnlock : Configuration.ATutorialBatchConfig
    {
        public TutorialConfigBarracksAffordableRegimentUnlock(int prio)
            : base(prio)
        {
        }

        protected override void SetId() { _batchId = "TutorialConfigBarracksAffordableRegimentUnlock"; }

        protected override void SetTriggers()
        {
            AddTrigger(new Tutorial.Triggers.TutorialTriggerHasFeature(FeatureType.Barracks));
            AddTrigger(new Tutorial.Configuration.TutorialTriggerUIState(HeroUI.State.RegimentGridBarracks, false));
            // Affordability is checked for ARC_1, the same unit whose grid cell, grid_ARC_1, the
            // first step targets. Changing one without the other would split the tutorial from its
            // trigger.
            AddTrigger(new Tutorial.Triggers.TriggerCanAffordANewRegimentWithShards("ARC_1"));
        }

        protected override void SetPreAndPostConditions() { }

        protected override void SetSteps()
        {
            // A single arrow holder is shared by both steps of this batch.
            var tutorialArrowHolder = new Tutorial.Views.TutorialArrowHolder(180);

            // This step comes first because steps join the batch in chain order: it selects the
            // grid_ARC_1 cell before the buy step presses Confirm_Button_Simple.
            new Steps.BlockingTutorialStepArrowIn2dBuilder("PurchaseRegiment_Tutorial1_SelectArchers", false, tutorialArrowHolder, "grid_ARC_1")
                .SetText("PurchaseRegiment_Tutorial1_SelectArchers")
                .SetBlockingForceButtonPress("grid_ARC_1")
                .SetMessageBoxPosition(Steps.MessageBoxPosition.Bottom)
                .CreateAndAddToBatch(_batch);


            new Steps.BlockingTutorialStepArrowIn2dBuilder("PurchaseRegiment_Tutorial1_BuyArchers", false, tutorialArrowHolder, "Confirm_Button_Simple")
                .SetText("PurchaseRegiment_Tutorial1_BuyArchers")
                .SetBlockingForceButtonPress("Confirm_Button_Simple")
                .SetMessageBoxPosition(Steps.MessageBoxPosition.Top)
                .CreateAndAddToBatch(_batch);
        }
    }


    internal class TutorialConfigBarracksReinforcement : Configuration.ATutorialBatchConfig
    {
        public TutorialConfigBarracksReinforcement(int prio)
            : base(prio)
        {
        }

        protected override void SetId() { _batchId = "barracksReinforcement"; }

        protected override void SetTriggers()
        {
            AddTrigger(new Tutorial.Triggers.TutorialTriggerGameModule(GameModule.WorldMap));
            AddTrigger(new Tutorial.Triggers.TutorialTriggerPreviousBatch("firstBattle"));
        }

        protected override void SetPreAndPostConditions() { }


        protected override void SetSteps()
        {
        }
    }
}
