/*
 * Introduces Brigand Island on the world map once the BrigandIsland feature and the MAG_1 regiment
 * are present and the world map UI state is active. The steps are added in sequence: a one-second
 * wait, then a 0.1-second wait whose precondition focuses the map on the island's name locator,
 * then a two-line dialogue, then a 3D arrow at that locator. Leaving the world map or opening its
 * settings cancels the batch.
 */
using System.Collections.Generic;

using Tutorial.Criterias;
using Tutorial.Preconditions;
using Tutorial.Steps;
using Tutorial.Triggers;
using Tutorial.Views;

namespace Tutorial.Configuration
{
	public class TutorialConfig_BrigandIsland_Unlocked : ATutorialBatchConfig
	{
		public TutorialConfig_BrigandIsland_Unlocked(int prio) : base(prio)
		{
		}

		protected override void SetId()
		{
			_batchId = "BrigandIsland_Unlocked";
		}

		protected override void SetTriggers()
		{
			AddTrigger(new TutorialTriggerHasFeature(FeatureType.BrigandIsland));
			// The regiment is matched by the string name of RegimentType.MAG_1. FlyingTutorial
			// passes the literal "MAG_3" to the same trigger.
			AddTrigger(new TutorialTriggerHasRegiment(RegimentType.MAG_1.ToString()));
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
			// Opening the world map Settings state is a further cancel reason, added after the
			// base criteria and the exit-from-world-map criterion.
			wmSettingsMenu.Init(TutorialGameAction.ChangedWorldMapState, HeroUIWorldmapState.Settings.ToString(), false);
			_batch.AddCancelCriteria(wmSettingsMenu);
		}

		protected override void SetSteps()
		{
			var arrowHolder = new TutorialArrowHolder();
			var waitAsec = CreateTutorialStepWaitForTime("waitASec", 1f);
			_batch.Add(waitAsec);

			// This short wait exists to carry the focus precondition. The precondition path
			// includes the Name_Locators parent, while the arrow below attaches to the leaf name
			// C01_S227_NamePos alone.
			var focusShire = CreateTutorialStepWaitForTime("focusOnShire", 0.1f);
			focusShire.AddPrecondition(new FocusWorldMapOnObjectPrecondition("Name_Locators/C01_S227_NamePos",
				false, true));
			_batch.Add(focusShire);

			var characters = new Queue<TutorialCharacter>();
			characters.Enqueue(new TutorialCharacter(TutorialCharacterType.Pelagia, TutorialCharacterPosition.Left,
				"BrigandIsland_Unlocked_Dialogue1_Pelagia"));
			characters.Enqueue(new TutorialCharacter(TutorialCharacterType.Gillie, TutorialCharacterPosition.Right,
				"BrigandIsland_Unlocked_Dialogue2_Gillie"));
			_batch.Add(CreateTutorialStepCharacter("BrigandIsland_Unlocked_Dialogue", true, characters));

			var showBrigandIslandStep = new TutorialStepArrowIn3dBuilder("showBrigandIsland", false, arrowHolder);
			// The arrow's action parameter is "brigandIsland", and its message box sits at the
			// bottom.
			showBrigandIslandStep.SetAction(TutorialGameAction.Any, "brigandIsland")
				.SetText("BrigandIsland_Intro_Enter")
				.SetMessageBoxPosition(MessageBoxPosition.Bottom)
				.SetAttachableName("C01_S227_NamePos")
				.CreateAndAddToBatch(_batch);
		}
	}
}
