/*
 * Replays the boss battle first_battles_011_boss1 after it was lost. The triggers ask for the
 * Battle module, a lost return from that mission, that mission as the current one, and a module
 * change to Battle. A three-line character dialogue is queued in order, each line tagged with a
 * Grubak dialogue funnel step. An arrow step then points at three tiles at once and completes on
 * any action.
 */
namespace Tutorial {
	using System.Collections.Generic;

	internal class TutorialConfigBoss1Battle_2ndTry : Configuration.ATutorialBatchConfig {
		public TutorialConfigBoss1Battle_2ndTry(int prio)
			: base(prio) {
		}

		protected override void SetId() { _batchId = "Boss1Battle_2ndTry"; }

		protected override void SetTriggers() {
			AddTrigger(new Triggers.TutorialTriggerGameModule(GameModule.Battle));
			AddTrigger(new Triggers.TutorialTriggerReturnedFromMission("first_battles_011_boss1", "lost"));
			AddTrigger(new Triggers.TutorialTriggerCurrentMissionId("first_battles_011_boss1"));
			// The module is given here as the string "Battle", while the first trigger uses the
			// GameModule.Battle enum value.
			AddTrigger(new Triggers.TutorialTriggerEntryPoint(TutorialEntryPoint.ChangedModule, "Battle"));
		}

		protected override void SetPreAndPostConditions() { }

		protected override void SetSteps() {
			// A Queue hands back entries first in, first out, so the dialogue plays in the order
			// it is enqueued, Dialogue1 to Dialogue3.
			var charactersgrub = new Queue<Steps.TutorialCharacter>();
			charactersgrub.Enqueue(new Steps.TutorialCharacter(Steps.TutorialCharacterType.Pelagia, Steps.TutorialCharacterPosition.Right, "Battle_Boss1_2ndTry_Dialogue1", Hero.Tracking.OnrampFunnel.Grubak_Dialogue_1));
			charactersgrub.Enqueue(new Steps.TutorialCharacter(Steps.TutorialCharacterType.Taras, Steps.TutorialCharacterPosition.Left, "Battle_Boss1_2ndTry_Dialogue2", Hero.Tracking.OnrampFunnel.Grubak_Dialogue_2));
			charactersgrub.Enqueue(new Steps.TutorialCharacter(Steps.TutorialCharacterType.Pelagia, Steps.TutorialCharacterPosition.Right, "Battle_Boss1_2ndTry_Dialogue3", Hero.Tracking.OnrampFunnel.Grubak_Dialogue_3));
			_batch.Add(CreateTutorialStepCharacter("Boss1Battle_2ndTry_Character1", true, charactersgrub));

			var tutorialArrowHolder = new Tutorial.Views.TutorialArrowHolder(0);

			// The three tile names are gathered in a string array and passed together to
			// SetAttachableName. Other batches pass a single tile name.
			var attackables = new string[] { TileAt(1, 2), TileAt(2, 3), TileAt(3, 2) };
			var forestbuilder = new Tutorial.Steps.TutorialStepArrowIn3dBuilder("Boss1Battle_2ndTry_showForest", true, tutorialArrowHolder);
			forestbuilder
				.SetAction(TutorialGameAction.Any, string.Empty)
				.SetAttachableName(attackables)
				.SetText("EleventhBattle_Boss1_StrategyTip")
				.SetMessageBoxPosition(Steps.MessageBoxPosition.Center)
				.CreateAndAddToBatch(_batch);
		}
	}
}
