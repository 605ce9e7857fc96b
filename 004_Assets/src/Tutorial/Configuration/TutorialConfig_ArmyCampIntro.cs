/*
 * Builds the "ArmyCampIntro" batch, which is triggered on the world map at tutorial progress 6. It
 * has a single blocking step that points a 2D arrow at the Nav_Barracks_Button UI element.
 */
using UnityEngine;

using Tutorial.Criterias;
using Tutorial.Preconditions;
using Tutorial.Steps;
using Tutorial.Triggers;
using Tutorial.Views;
using Hero.Tracking;

namespace Tutorial.Configuration
{
	public class TutorialConfig_ArmyCampIntro : ATutorialBatchConfig
	{
		public TutorialConfig_ArmyCampIntro(int prio) : base(prio)
		{
		}

		protected override void SetId()
		{
			_batchId = "ArmyCampIntro";
		}

		protected override void SetTriggers()
		{
			AddTrigger(new TutorialTriggerGameModule(GameModule.WorldMap));
			AddTrigger(new TutorialTriggerProgress(6));
		}

		protected override void SetPreAndPostConditions()
		{
		}

		protected override void SetSteps()
		{
			var arrowHolder = new TutorialArrowHolder(270);
			var goToArmyWagonStep = new BlockingTutorialStepArrowIn2dBuilder("ArmyCampIntroButton", true, arrowHolder, "Nav_Barracks_Button");
			// Any tap skips this step, and pressing Nav_Barracks_Button is optional. The attached
			// FunnelStepPrecondition carries OnrampFunnel.Army_Tap with a null first argument.
			goToArmyWagonStep.SetText("ArmyCampTutorial_GoThere")
				.SetBlockingAnyTapSkipsOptionalButtonPress("Nav_Barracks_Button")
				.AddPrecondition(new FunnelStepPrecondition(null, OnrampFunnel.Army_Tap))
					.CreateAndAddToBatch(_batch);
		}
	}
}
