/*
 * Builds a barracks batch for buying a regiment with shards. It is triggered when the UI state
 * changes to Barracks, with the Barracks state also given as a trigger, and the shard
 * affordability check added last. First a message step shows text that completes on any action.
 * Then a blocking arrow forces a press on Unit_Promote_Button_Do.
 */
namespace Tutorial
{
    using Tutorial.Steps;

    internal class TutorialConfigBuyRegimentArmyCamp : Configuration.ATutorialBatchConfig
    {
        public TutorialConfigBuyRegimentArmyCamp(int prio)
            : base(prio)
        {
        }

        /// <summary>
        /// This id differs from the class name, so any previous-batch trigger must use
        /// "TutorialCanAffordRegiment".
        /// </summary>
        protected override void SetId() { _batchId = "TutorialCanAffordRegiment"; }

        protected override void SetTriggers()
        {
            AddTrigger(new Tutorial.Triggers.TutorialTriggerEntryPoint(TutorialEntryPoint.ChangedUIState, HeroUI.State.Barracks.ToString()));
            AddTrigger(new Configuration.TutorialTriggerUIState(HeroUI.State.Barracks, false));
            // Unlike the unlock batch, this affordability trigger is given no unit id.
            AddTrigger(new Tutorial.Triggers.TriggerCanAffordANewRegimentWithShards());
        }

        protected override void SetPreAndPostConditions() { }


        protected override void SetSteps()
        {
            // Only the second step uses the arrow holder, since the message step takes none.
            var tutorialArrowHolder = new Tutorial.Views.TutorialArrowHolder(180);

            // The same string is used as both the step id and the message text.
            new TutorialStepMessageBuilder("PurchaseRegiment_Tutorial0_SelectArchers", true, "PurchaseRegiment_Tutorial0_SelectArchers", TutorialGameAction.Any, string.Empty)
                .CreateAndAddToBatch(_batch);

            new Steps.BlockingTutorialStepArrowIn2dBuilder("PurchaseRegiment_Tutorial1_BuyArchers", false, tutorialArrowHolder, "Unit_Promote_Button_Do")
                .SetText("PurchaseRegiment_Tutorial1_BuyArchers")
                .SetBlockingForceButtonPress("Unit_Promote_Button_Do")
                .CreateAndAddToBatch(_batch);
        }
    }
}
