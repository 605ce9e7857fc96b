/*
 * Directs the player to the drill sergeant navigation button on the world map once the DrillSgt
 * feature exists. It does this through a single blocking 2D arrow step.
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
	public class TutorialConfig_DrillSgtIntro : ATutorialBatchConfig
	{
		public TutorialConfig_DrillSgtIntro(int prio) : base(prio)
		{
		}

		protected override void SetId()
		{
			_batchId = "DrillSgtIntro";
		}

		protected override void SetTriggers()
		{
			AddTrigger(new TutorialTriggerGameModule(GameModule.WorldMap));
			AddTrigger(new TutorialTriggerHasFeature(FeatureType.DrillSgt));
		}

		protected override void SetPreAndPostConditions()
		{
		}

		protected override void SetSteps()
		{
			var arrowHolder = new TutorialArrowHolder(270);
			var goToDrillSergeantStep = new BlockingTutorialStepArrowIn2dBuilder("DrillSgtIntroButton", true, arrowHolder, "Nav_DrillSgt_Button");
			// Unlike ArmyCampIntro's optional press, this step uses SetBlockingForceButtonPress on
			// Nav_DrillSgt_Button. Its funnel precondition carries OnrampFunnel.Upgrade_Tap.
			goToDrillSergeantStep.SetText("DrillSgtIntro_Dialogue1_Gillie")
				.SetBlockingForceButtonPress("Nav_DrillSgt_Button")
				.AddPrecondition(new FunnelStepPrecondition(null, OnrampFunnel.Upgrade_Tap))
					.CreateAndAddToBatch(_batch);
		}
	}
}
