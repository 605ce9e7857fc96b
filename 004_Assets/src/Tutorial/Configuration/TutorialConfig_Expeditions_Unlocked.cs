/*
 * Introduces Expeditions on the world map once the feature is available and the world map UI state
 * is active. The steps are added in sequence: a one-second wait, then a 0.1-second wait that
 * focuses the map on the C01_S141 name locator, then one Kaylinn dialogue line, then a 3D arrow at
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
	public class TutorialConfig_Expeditions_Unlocked : ATutorialBatchConfig
	{
		public TutorialConfig_Expeditions_Unlocked(int prio) : base(prio)
		{
		}

		protected override void SetId()
		{
			_batchId = "Expeditions_Unlocked";
		}

		protected override void SetTriggers()
		{
			AddTrigger(new TutorialTriggerHasFeature(FeatureType.Expeditions));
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
			// Opening the world map settings cancels the batch, on top of the base criteria and
			// the world map exit criterion.
			wmSettingsMenu.Init(TutorialGameAction.ChangedWorldMapState, HeroUIWorldmapState.Settings.ToString(), false);
			_batch.AddCancelCriteria(wmSettingsMenu);
		}

		protected override void SetSteps()
		{
			var arrowHolder = new TutorialArrowHolder();
			var waitAsec = CreateTutorialStepWaitForTime("waitASec", 1f);
			_batch.Add(waitAsec);

			// The 0.1-second wait carries the focus precondition on
			// Name_Locators/C01_S141_NamePos. The arrow later attaches to the leaf name
			// C01_S141_NamePos.
			var focusShire = CreateTutorialStepWaitForTime("focusOnShire", 0.1f);
			focusShire.AddPrecondition(new FocusWorldMapOnObjectPrecondition("Name_Locators/C01_S141_NamePos",
				false, true));
			_batch.Add(focusShire);

			var characters = new Queue<TutorialCharacter>();
			characters.Enqueue(new TutorialCharacter(TutorialCharacterType.Kaylinn, TutorialCharacterPosition.Left,
				"Expeditions_Unlocked_Dialogue1_Kaylinn"));
			_batch.Add(CreateTutorialStepCharacter("Expeditions_Unlocked_Dialogue", true, characters));

			var showSkyArchStep = new TutorialStepArrowIn3dBuilder("showSkyArch", false, arrowHolder);
			// The action parameter "ExpeditionsPointer" is paired with TutorialGameAction.Any, and
			// the message box sits at the bottom.
			showSkyArchStep.SetAction(TutorialGameAction.Any, "ExpeditionsPointer")
				.SetText("Expeditions_Intro")
				.SetMessageBoxPosition(MessageBoxPosition.Bottom)
				.SetAttachableName("C01_S141_NamePos")
				.CreateAndAddToBatch(_batch);
		}
	}
}
