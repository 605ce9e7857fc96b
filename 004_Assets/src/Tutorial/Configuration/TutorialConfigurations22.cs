/*
 * Builds battle tutorial batch Battle_Batch22. It fires in the Battle module under progress
 * trigger 14, after batch Battle_Batch21. Its only steps wait for the battle to finish and then
 * show an info message.
 */
namespace Tutorial.Configuration
{
    using Tutorial.Steps;

    public class TutorialConfigBattle_Batch22 : ATutorialBatchConfig
    {
        public TutorialConfigBattle_Batch22(int prio) : base(prio)
        {

        }

        protected override void SetId()
        {
            _batchId = "Battle_Batch22";
        }

        protected override void SetTriggers()
        {
            AddTrigger(new Triggers.TutorialTriggerGameModule(GameModule.Battle));
            AddTrigger(new Triggers.TutorialTriggerProgress(14));
            AddTrigger(new Triggers.TutorialTriggerPreviousBatch("Battle_Batch21"));
        }

        protected override void SetPreAndPostConditions()
        {
        }

        protected override void SetSteps()
        {
            // The wait step is added first, so the message step follows the BattleFinished action
            // in batch order.
            _batch.Add(CreateTutorialStepWaitForGameAction("waitForBattleEndScreen", false, TutorialGameAction.BattleFinished, string.Empty));

            // The message has empty text and completes on any game action.
            var txtBuilder = new TutorialStepMessageBuilder("info", false, string.Empty, TutorialGameAction.Any, string.Empty);
            txtBuilder.CreateAndAddToBatch(_batch);
        }
    }
}
