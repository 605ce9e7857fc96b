/*
 * Builds the equipment tutorial batch. It is triggered on the world map once the Barracks feature
 * is owned, with the RegimentGridBarracks state also given as a trigger. It is cancelled on
 * leaving Barracks, and it is marked non-retryable. Three blocking arrow steps run in order: tap
 * the PIK_1 grid cell, select the banner item slot, then press the equip button. Each step forces
 * a press on the element its arrow targets and carries a funnel-step precondition.
 */
namespace Tutorial.Configuration
{
    using Tutorial.Criterias;
    using Tutorial.Preconditions;
    using Tutorial.Steps;

    public class TutorialConfigEquipTutorial : ATutorialBatchConfig
    {
        public TutorialConfigEquipTutorial(int prio) : base(prio)
        {

        }

        protected override void SetId()
        {
            _batchId = "ArmyCampApply";
        }

        protected override void SetTriggers()
        {
            // Three triggers are added: the WorldMap module, the Barracks feature, and the
            // RegimentGridBarracks UI state.
            AddTrigger(new Tutorial.Triggers.TutorialTriggerGameModule(GameModule.WorldMap));
            AddTrigger(new Tutorial.Triggers.TutorialTriggerHasFeature(FeatureType.Barracks));
            AddTrigger(new TutorialTriggerUIState(HeroUI.State.RegimentGridBarracks, false));
        }

        protected override void SetPreAndPostConditions()
        {
        }

        protected override void SetCancelCriterias()
        {
            base.SetCancelCriterias();
            // Unlike the drill and promotion batches, this batch passes true as the second
            // argument when adding the exit-from-Barracks rule.
            SetCancelOnExitFromState(HeroUI.State.Barracks, true);
            // _batch is written directly here, so this hook relies on the batch object existing
            // before it runs.
            _batch._Retryable = false;
        }

        protected override void SetSteps()
        {
            // Three holders are built from different constructor values. The one named Left is
            // reused by the first and third steps.
            var tutorialTutorialArrowHolderDown = new Views.TutorialArrowHolder(90);
            var tutorialTutorialArrowHolderRight = new Views.TutorialArrowHolder(0);
            var tutorialTutorialArrowHolderLeft = new Views.TutorialArrowHolder(180);

            new BlockingTutorialStepArrowIn2dBuilder("EquipTutorialRegimentGrid", true, tutorialTutorialArrowHolderLeft, "grid_PIK_1")
                .SetText("EquipRegimentGrid_Tutorial")
                .SetBlockingForceButtonPress("grid_PIK_1")
                .SetMessageBoxPosition(MessageBoxPosition.Bottom)
                .AddPrecondition(new Hero.Tracking.FunnelStepPrecondition(null, Hero.Tracking.OnrampFunnel.Upgrade_Tap))
                .CreateAndAddToBatch(_batch);

            // This step also selects regiment PIK_1, the same unit whose grid cell the previous
            // step forces a press on.
            new BlockingTutorialStepArrowIn2dBuilder("equipTutorialSelectSlot", false, tutorialTutorialArrowHolderRight, "ItemSlotWidget_Banner")
                .SetText("Equip_Tutorial2_SelectSlot")
                .SetBlockingForceButtonPress("ItemSlotWidget_Banner")
                .SetMessageBoxPosition(MessageBoxPosition.Bottom)
                .AddPrecondition(new SelectRegimentInBarracksPrecondition("PIK_1"))
                .AddPrecondition(new Hero.Tracking.FunnelStepPrecondition(null, Hero.Tracking.OnrampFunnel.Army_Tap_Banner))
                .CreateAndAddToBatch(_batch);

            var uiStateCriteria = new UIStateCriteria(true);
            uiStateCriteria.Init(HeroUI.State.UnitItems, false, false);
            // The final step presses EquipButton and carries the Army_Tap_Equip funnel
            // precondition.
            new BlockingTutorialStepArrowIn2dBuilder("equipTutorialEquip", true, tutorialTutorialArrowHolderLeft, "EquipButton")
                .SetText("Equip_Tutorial3_Equip")
                .SetBlockingForceButtonPress("EquipButton")
                .SetMessageBoxPosition(MessageBoxPosition.Top)
                .AddPrecondition(new Hero.Tracking.FunnelStepPrecondition(null, Hero.Tracking.OnrampFunnel.Army_Tap_Equip))
                .CreateAndAddToBatch(_batch);
        }
    }
}
