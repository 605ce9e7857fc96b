/*
 * Shows three messages in a row when the UI changes to the BrigandIsland state, and cancels the
 * batch if that state is left. The first two block all interaction until a tap and show the
 * blocked-interaction indicator. The last uses the optional-button-press blocking type without the
 * indicator. All three are added to _batch in code order.
 */
using UnityEngine;

using Tutorial.Criterias;
using Tutorial.Steps;
using Tutorial.Triggers;
using Tutorial.Views;

namespace Tutorial.Configuration
{
	public class TutorialConfig_BrigandIsland_Intro : ATutorialBatchConfig
	{
		public TutorialConfig_BrigandIsland_Intro(int prio) : base(prio)
		{
		}

		protected override void SetId()
		{
			_batchId = "BrigandIsland_Intro";
		}

		protected override void SetTriggers()
		{
			AddTrigger(new TutorialTriggerEntryPoint(TutorialEntryPoint.ChangedUIState, HeroUI.State.BrigandIsland.ToString()));
		}

		protected override void SetPreAndPostConditions()
		{
		}

		protected override void SetCancelCriterias()
		{
			base.SetCancelCriterias();
			// After the base cancel criteria, leaving BrigandIsland cancels the batch. The second
			// argument is true here, while the world map batches in this group pass false.
			SetCancelOnExitFromState(HeroUI.State.BrigandIsland, true);
		}

		protected override void SetSteps()
		{
			var arrowHolder = new TutorialArrowHolder();
			
			var message1 = new TutorialStepMessageBuilder("brigandIslandIntro1", true, "BrigandIsland_Tutorial_Intro", TutorialGameAction.Any, string.Empty);
			message1.SetBlockingType(UIBlockingType.AnyTapSkips_IgnoringEverything)
				.ShowBlockedInteractionIndicator(true)
				.CreateAndAddToBatch(_batch);
					
			var message2 = new TutorialStepMessageBuilder("brigandIslandIntro2", true, "BrigandIsland_Tutorial_Mount", TutorialGameAction.Any, string.Empty);
			message2.SetBlockingType(UIBlockingType.AnyTapSkips_IgnoringEverything)
				.ShowBlockedInteractionIndicator(true)
				.CreateAndAddToBatch(_batch);
					
			var message3 = new TutorialStepMessageBuilder("brigandIslandIntro3", true, "BrigandIsland_Tutorial_GoodLuck", TutorialGameAction.Any, string.Empty);
			message3.SetBlockingType(UIBlockingType.AnyTapSkips_OptionalButtonPress)
				.CreateAndAddToBatch(_batch);
		}
	}
}
