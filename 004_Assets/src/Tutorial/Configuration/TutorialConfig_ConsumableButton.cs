/*
 * Points a blocking 2D arrow at Consume_Button while the DrillSergeant UI state is active and the
 * Consumables feature is available. The batch cancels if the player leaves that state.
 */
using UnityEngine;
using Tutorial.Criterias;
using Tutorial.Steps;
using Tutorial.Triggers;
using Tutorial.Views;

namespace Tutorial.Configuration
{
	public class TutorialConfig_ConsumableButton : ATutorialBatchConfig
	{
		public TutorialConfig_ConsumableButton(int prio) : base(prio)
		{
		}

		protected override void SetId()
		{
			_batchId = "consumableButton";
		}

		protected override void SetTriggers()
		{
			AddTrigger(new TutorialTriggerUIState(HeroUI.State.DrillSergeant, false));
			AddTrigger(new TutorialTriggerHasFeature(FeatureType.Consumables));
		}

		protected override void SetPreAndPostConditions()
		{
		}

		protected override void SetCancelCriterias()
		{
			base.SetCancelCriterias();
			SetCancelOnExitFromState(HeroUI.State.DrillSergeant, false);
		}

		protected override void SetSteps()
		{
			var arrowHolder = new TutorialArrowHolder(90);
			var consumableButtonStep1 = new BlockingTutorialStepArrowIn2dBuilder("ConsumableButton1", false, arrowHolder, "Consume_Button");
			// The message box is centred. Any tap skips the step, and pressing Consume_Button is
			// optional. The step's second constructor argument is false, where the navigation
			// intro batches pass true.
			consumableButtonStep1.SetText("Tutorial_ConsumbleButton")
				.SetMessageBoxPosition(MessageBoxPosition.Center)
				.SetBlockingAnyTapSkipsOptionalButtonPress("Consume_Button")
				.CreateAndAddToBatch(_batch);
		}
	}
}
