/*
 * Shows one bottom-positioned message while the RegimentGridBarracks UI state is active on the
 * world map, provided the Barracks feature exists.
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
	public class TutorialConfig_DrillSgtRegimentGrid : ATutorialBatchConfig
	{
		public TutorialConfig_DrillSgtRegimentGrid(int prio) : base(prio)
		{
		}

		protected override void SetId()
		{
			_batchId = "DrillSgtRegimentGrid";
		}

		protected override void SetTriggers()
		{
			AddTrigger(new TutorialTriggerGameModule(GameModule.WorldMap));
			AddTrigger(new TutorialTriggerHasFeature(FeatureType.Barracks));
			AddTrigger(new TutorialTriggerUIState(HeroUI.State.RegimentGridBarracks, false));
		}

		protected override void SetPreAndPostConditions()
		{
		}

		protected override void SetSteps()
		{
			var beginTutorialText1 = new TutorialStepMessageBuilder("DrillSgtRegimentGridTutorial", true, "BarracksRegimentGrid_Tutorial", TutorialGameAction.Any, string.Empty);
			// Any tap dismisses the message, and no blocked-interaction indicator is requested.
			// Its funnel precondition carries OnrampFunnel.Tutorial_Battle_1_Finish.
			beginTutorialText1.SetBlockingType(UIBlockingType.AnyTapSkips_IgnoringEverything)
				.AddPrecondition(new FunnelStepPrecondition(null, OnrampFunnel.Tutorial_Battle_1_Finish))
				.SetMessageBoxPosition(MessageBoxPosition.Bottom)
				.CreateAndAddToBatch(_batch);
		}
	}
}
