/*
 * Builds the boss intro for the eleventh battle. It fires in the Battle module with progress
 * trigger 10. A three-line Grub and Taras dialogue plays first, each line tagged with a Grubak
 * dialogue funnel step. A Grubak_Start cinematic follows, with funnel steps for its start and end.
 */
namespace Tutorial {
	using System.Collections.Generic;

	internal class TutorialConfigEleventhBattle : Configuration.ATutorialBatchConfig {
		public TutorialConfigEleventhBattle(int prio)
			: base(prio) {
		}

		protected override void SetId() { _batchId = "eleventhBattle"; }

		protected override void SetTriggers() {
			AddTrigger(new Tutorial.Triggers.TutorialTriggerGameModule(GameModule.Battle));
			// No entry-point or previous-batch trigger is added, so only the module and progress
			// triggers are registered.
			AddTrigger(new Tutorial.Triggers.TutorialTriggerProgress(10));
		}

		protected override void SetPreAndPostConditions() { }


		protected override void SetSteps() {
			// These lines reuse the same Grubak_Dialogue_1 to _3 funnel steps as the second-try
			// boss batch.
			var charactersgrub = new Queue<Steps.TutorialCharacter>();
			charactersgrub.Enqueue(new Steps.TutorialCharacter(Steps.TutorialCharacterType.Grub, Steps.TutorialCharacterPosition.Right, "EleventhBattle_Boss1_Dialogue1_Grubak", Hero.Tracking.OnrampFunnel.Grubak_Dialogue_1));
			charactersgrub.Enqueue(new Steps.TutorialCharacter(Steps.TutorialCharacterType.Taras, Steps.TutorialCharacterPosition.Left, "EleventhBattle_Boss1_Dialogue2_Taras", Hero.Tracking.OnrampFunnel.Grubak_Dialogue_2));
			charactersgrub.Enqueue(new Steps.TutorialCharacter(Steps.TutorialCharacterType.Grub, Steps.TutorialCharacterPosition.Right, "EleventhBattle_Boss1_Dialogue3_Grubak", Hero.Tracking.OnrampFunnel.Grubak_Dialogue_3));
			_batch.Add(CreateTutorialStepCharacter("eleventhBattleCharacter1", true, charactersgrub));

			// This cinematic is given only one string, while the eighth-battle cinematic passes
			// two.
			_batch.Add(CreateTutorialStepCinematic("grubakCinematic", true, "Grubak_Start"))
				.AddPrecondition(new Hero.Tracking.FunnelStepPrecondition(Hero.Tracking.OnrampFunnel.Start_Cinematik_Grubak, Hero.Tracking.OnrampFunnel.End_Cinematik_Grubak));
		}
	}
}
