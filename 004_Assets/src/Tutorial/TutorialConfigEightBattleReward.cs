/*
 * Builds the reward sequence after the eighth battle. It fires in the Battle module under progress
 * trigger 7 when the battle ends with "won". The batch is marked blocking, and it holds a
 * four-line Taras and Gillie dialogue followed by a cinematic for LCAV_1. A funnel precondition
 * with a start step and an end step is chained onto that cinematic.
 */
namespace Tutorial {
	using System.Collections.Generic;

	internal class TutorialConfigEightBattleReward : Configuration.ATutorialBatchConfig {
		public TutorialConfigEightBattleReward(int prio)
			: base(prio) {
		}

		protected override void SetId() { _batchId = "eightBattleFinished"; }

		protected override void SetTriggers() {
			AddTrigger(new Tutorial.Triggers.TutorialTriggerGameModule(GameModule.Battle));
			AddTrigger(new Tutorial.Triggers.TutorialTriggerProgress(7));
			// The entry point is BattleEnded with the string "won". Other batches pass "lost" to
			// TutorialTriggerReturnedFromMission, and "won" to that same trigger.
			AddTrigger(new Tutorial.Triggers.TutorialTriggerEntryPoint(TutorialEntryPoint.BattleEnded, "won"));
		}

		protected override void SetPreAndPostConditions() { }


		protected override void SetSteps() {
			// The blocking flag is set at the start of SetSteps, so it is in place before any step
			// is added.
			_batch._IsBlocking = true;

			// The dialogue alternates Taras on the right and Gillie on the left, in enqueue order.
			var characters = new Queue<Steps.TutorialCharacter>();
			characters.Enqueue(new Steps.TutorialCharacter(Steps.TutorialCharacterType.Taras, Steps.TutorialCharacterPosition.Right, "EighthBattleReward_Dialogue1_Taras"));
			characters.Enqueue(new Steps.TutorialCharacter(Steps.TutorialCharacterType.Gillie, Steps.TutorialCharacterPosition.Left, "EighthBattleReward_Dialogue2_Gillie"));
			characters.Enqueue(new Steps.TutorialCharacter(Steps.TutorialCharacterType.Taras, Steps.TutorialCharacterPosition.Right, "EighthBattleReward_Dialogue3_Taras"));
			characters.Enqueue(new Steps.TutorialCharacter(Steps.TutorialCharacterType.Gillie, Steps.TutorialCharacterPosition.Left, "EighthBattleReward_Dialogue4_Gillie"));
			_batch.Add(CreateTutorialStepCharacter("eightBattleCharacter1", true, characters));

			// The cinematic takes two strings, "LCAV_1_Unlock" and "LCAV_1". The chained
			// precondition passes both the start and the end Taras cinematic funnel steps.
			_batch.Add(CreateTutorialStepCinematic("thirdCinematic", true, "LCAV_1_Unlock", "LCAV_1"))
				.AddPrecondition(new Hero.Tracking.FunnelStepPrecondition(Hero.Tracking.OnrampFunnel.Start_Cinematik_Taras, Hero.Tracking.OnrampFunnel.End_Cinematik_Taras));
		}
	}
}
