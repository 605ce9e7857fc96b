/*
 * Shows two blocking messages in the Barracks UI state once the MAG_3 regiment is present.
 */
using UnityEngine;

using Tutorial.Criterias;
using Tutorial.Steps;
using Tutorial.Triggers;
using Tutorial.Views;

namespace Tutorial.Configuration
{
	class TutorialConfig_FlyingTutorial : ATutorialBatchConfig
	{
		public TutorialConfig_FlyingTutorial(int prio) : base(prio)
		{
		}

		protected override void SetId()
		{
			_batchId = "FlyingTutorial";
		}

		protected override void SetTriggers()
		{
			AddTrigger(new TutorialTriggerUIState(HeroUI.State.Barracks, false));
			AddTrigger(new TutorialTriggerHasRegiment("MAG_3"));
		}

		protected override void SetPreAndPostConditions()
		{
		}

		protected override void SetSteps()
		{
			var flyingInfo1 = new TutorialStepMessageBuilder("FlyingInfo1", true, "Tutorial_Flying1", TutorialGameAction.Any, string.Empty);
			flyingInfo1.SetBlockingType(UIBlockingType.AnyTapSkips_IgnoringEverything)
				.ShowBlockedInteractionIndicator(true)
				.CreateAndAddToBatch(_batch);

			// Both messages are skipped with any tap. Only the first shows the blocked-interaction
			// indicator; this one passes false.
			var flyingInfo2 = new TutorialStepMessageBuilder("FlyingInfo2", true, "Tutorial_Flying2", TutorialGameAction.Any, string.Empty);
			flyingInfo2.SetBlockingType(UIBlockingType.AnyTapSkips_IgnoringEverything)
				.ShowBlockedInteractionIndicator(false)
				.CreateAndAddToBatch(_batch);
		}
	}
}
