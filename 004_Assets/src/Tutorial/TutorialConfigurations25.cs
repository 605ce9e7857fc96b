/*
 * Introduces the smith on the world map after mission first_battles_014 was won. A four-line
 * dialogue alternates Pelagia or Gillie on the left with Thip on the right. An arrow step then
 * points at Nav_Forge_Button and completes on any game action rather than on a click.
 */
namespace Tutorial {
	using System.Collections.Generic;

	internal class TutorialConfigBattle_Batch25 : Configuration.ATutorialBatchConfig {
		public TutorialConfigBattle_Batch25(int prio)
			: base(prio) {
		}

		protected override void SetId() { _batchId = "battle_batch25"; }

		protected override void SetTriggers() {
			// The trigger pairs mission first_battles_014 with the result string "won", with the
			// WorldMap module added as a second trigger.
			AddTrigger(new Tutorial.Triggers.TutorialTriggerReturnedFromMission("first_battles_014", "won"));
			AddTrigger(new Tutorial.Triggers.TutorialTriggerGameModule(GameModule.WorldMap));
		}

		protected override void SetPreAndPostConditions() { }


		protected override void SetSteps() {
			// The holder is built with 270, the same value the drill batch uses for its arrows.
			var tutorialArrowHolder = new Tutorial.Views.TutorialArrowHolder(270);
			var characters = new Queue<Steps.TutorialCharacter>();
			characters.Enqueue(new Steps.TutorialCharacter(Steps.TutorialCharacterType.Pelagia, Steps.TutorialCharacterPosition.Left, "SmithIntro_Dialogue1_Pelagia"));
			characters.Enqueue(new Steps.TutorialCharacter(Steps.TutorialCharacterType.Thip, Steps.TutorialCharacterPosition.Right, "SmithIntro_Dialogue2_Smith"));
			characters.Enqueue(new Steps.TutorialCharacter(Steps.TutorialCharacterType.Gillie, Steps.TutorialCharacterPosition.Left, "SmithIntro_Dialogue3_Gillie"));
			characters.Enqueue(new Steps.TutorialCharacter(Steps.TutorialCharacterType.Thip, Steps.TutorialCharacterPosition.Right, "SmithIntro_Dialogue4_Smith"));
			_batch.Add(CreateTutorialStepCharacter("eightBattleCharacter1", true, characters));

			// The arrow targets Nav_Forge_Button, but completion comes from AddCriteriaGameAction
			// with Any and an empty parameter, not from a click on the button.
			new Steps.TutorialStepArrowIn2dBuilder("ForgeIntroButtonArrow", true, tutorialArrowHolder, "Nav_Forge_Button")
				.SetText("SmithIntro_Tutorial5")
				.AddCriteriaGameAction(TutorialGameAction.Any, string.Empty)
				.CreateAndAddToBatch(_batch);
		}
	}
}
