/*
 * Introduces the Merchant on the world map once the feature is available and the world map UI
 * state is active. The steps are added in sequence: a one-second wait, then a 0.1-second wait that
 * focuses the map on the C01_S011 name locator, then one Dwarf dialogue line, then a 3D arrow at
 * that locator. Leaving the world map or opening its settings cancels the batch.
 */
using System.Collections;
using System.Collections.Generic;

using Tutorial.Criterias;
using Tutorial.Preconditions;
using Tutorial.Steps;
using Tutorial.Triggers;
using Tutorial.Views;

namespace Tutorial.Configuration
{
	public class TutorialConfig_Merchant_Unlocked : ATutorialBatchConfig
	{
		public TutorialConfig_Merchant_Unlocked(int prio) : base(prio)
		{
		}

		protected override void SetId()
		{
			_batchId = "Merchant_Unlocked";
		}

		protected override void SetTriggers()
		{
			AddTrigger(new TutorialTriggerHasFeature(FeatureType.Merchant));
			AddTrigger(new TutorialTriggerGameModule(GameModule.WorldMap));
			AddTrigger(new TutorialTriggerUIState(HeroUI.State.WorldMap, false));
		}

		protected override void SetPreAndPostConditions()
		{
		}

		protected override void SetCancelCriterias()
		{
			base.SetCancelCriterias();
			SetCancelOnExitFromState(HeroUI.State.WorldMap, false);
			var wmSettingsMenu = new GameActionCriteria(false);
			// Opening the world map Settings state cancels the batch, in addition to the base
			// criteria and leaving the world map.
			wmSettingsMenu.Init(TutorialGameAction.ChangedWorldMapState, HeroUIWorldmapState.Settings.ToString(), false);
			_batch.AddCancelCriteria(wmSettingsMenu);
		}

		protected override void SetSteps()
		{
			var arrowHolder = new TutorialArrowHolder();
			var waitAsec = CreateTutorialStepWaitForTime("waitASec", 1f);
			_batch.Add(waitAsec);

			var focusShire = CreateTutorialStepWaitForTime("focusOnShire", 0.1f);
			// The short wait carries the focus precondition. The path includes the Name_Locators
			// parent, while the arrow below uses only C01_S011_NamePos.
			focusShire.AddPrecondition(new FocusWorldMapOnObjectPrecondition("Name_Locators/C01_S011_NamePos",
				false, true));
			_batch.Add(focusShire);

			var characters = new Queue<TutorialCharacter>();
			characters.Enqueue(new TutorialCharacter(TutorialCharacterType.Dwarf, TutorialCharacterPosition.Right,
				"Merchant_Unlocked_Dialogue1_Dwarf"));
			_batch.Add(CreateTutorialStepCharacter("Merchant_Unlocked_Dialogue", true, characters));

			var showMerchantStep = new TutorialStepArrowIn3dBuilder("showMerchant", false, arrowHolder);
			// The arrow's action parameter is "merchant", and its message box sits at the bottom.
			showMerchantStep.SetAction(TutorialGameAction.Any, "merchant")
				.SetText("Merchant_Intro_Enter")
				.SetMessageBoxPosition(MessageBoxPosition.Bottom)
				.SetAttachableName("C01_S011_NamePos")
				.CreateAndAddToBatch(_batch);
		}
	}
}
