/*
 * Builds the drill sergeant tutorial batch. It starts when the UI state changes to DrillSergeant
 * and is cancelled when the player leaves that state. Four arrow steps share one arrow holder and
 * run in the order they are added: pick a training card, pick the GUA_1 regiment, press confirm,
 * then go back to the map. Each step except the last completes on a click of the same element its
 * arrow points at. Two of the steps add a precondition on TrainingCard_Sell_Button.
 */
namespace Tutorial.Configuration
{
    using Tutorial.Preconditions;
    using Tutorial.Steps;

    public class TutorialConfigDrillTutorial : ATutorialBatchConfig
    {
        public TutorialConfigDrillTutorial(int prio) : base(prio)
        {

        }

        protected override void SetId()
        {
            _batchId = "drillSgntApply";
        }

        protected override void SetTriggers()
        {
            // Both triggers name DrillSergeant: one as the entry-point string produced by
            // ToString, the other as the state itself.
            AddTrigger(new Tutorial.Triggers.TutorialTriggerEntryPoint(TutorialEntryPoint.ChangedUIState, HeroUI.State.DrillSergeant.ToString()));
            AddTrigger(new TutorialTriggerUIState(HeroUI.State.DrillSergeant, false));
        }

        protected override void SetPreAndPostConditions()
        {
        }

        protected override void SetCancelCriterias()
        {
            base.SetCancelCriterias();
            // The base cancel rules are kept before the exit-from-DrillSergeant rule is added.
            SetCancelOnExitFromState(HeroUI.State.DrillSergeant, false);
        }

        protected override void SetSteps()
        {
            var tutorialArrowHolder = new Views.TutorialArrowHolder(270);

            new TutorialStepArrowIn2dBuilder("secondWorldDrillSgtSelectCard", false, tutorialArrowHolder, "TrainingCard_stackXS")
                .SetText("DrillTutorial_SelectVolunteer")
                .AddCriteriaButtonClick("TrainingCard_stackXS")
                .CreateAndAddToBatch(_batch);

            new TutorialStepArrowIn2dBuilder("secondWorldDrillSgtSelectRegiment", false, tutorialArrowHolder, "Regiment_GUA_1")
                .SetText("DrillTutorial_SelectRegiment")
                .AddCriteriaButtonClick("Regiment_GUA_1")
                .AddPrecondition(new ToggleButtonEnablePrecondition("TrainingCard_Sell_Button", false, false))
                .CreateAndAddToBatch(_batch);

            // This is the only step in this batch whose second constructor argument is true.
            new TutorialStepArrowIn2dBuilder("secondWorldDrillSgtTrainButton", true, tutorialArrowHolder, "Confirm_Button")
                .SetText("DrillTutorial_Upgrade")
                .AddCriteriaButtonClick("Confirm_Button")
                .CreateAndAddToBatch(_batch);

            new TutorialStepArrowIn2dBuilder("secondWorldDrillSgtBackToMap", false, tutorialArrowHolder, "Nav_Map_Button")
                .SetText("DrillTutorial_BackToMap")
                .AddCriteriaGameAction(TutorialGameAction.Any, string.Empty)
                .AddPrecondition(new FullscreenBlockedPrecondition(TutorialGameAction.Any, string.Empty, "Nav_Map_Button"))
                .AddPrecondition(new ToggleButtonEnablePrecondition("TrainingCard_Sell_Button", true, false))
                .CreateAndAddToBatch(_batch);
        }
    }
}
