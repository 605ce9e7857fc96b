/*
 * Plays a four-line ship dialogue between Lela and Pelagia once a regiment is received as a
 * reward. It sets an id, adds one reward trigger, and adds a single character step.
 */
namespace Tutorial {
	using System.Collections.Generic;

	internal class TutorialConfigBoughtFirstRegiment : Configuration.ATutorialBatchConfig {
		public TutorialConfigBoughtFirstRegiment(int prio)
			: base(prio) {
		}

		protected override void SetId() { _batchId = "TutorialConfigBoughtFirstRegiment"; }

		protected override void SetTriggers() {
			AddTrigger(new Tutorial.Triggers.TutorialTriggerReceivedReward(RewardType.Regiment));
		}

		protected override void SetPreAndPostConditions() { }

		protected override void SetSteps() {
			// The lines are enqueued Dialogue1 to Dialogue4, and the queue's first-in, first-out
			// order sets the order in which they are spoken. No funnel step is passed for these
			// lines.
			var characters = new Queue<Steps.TutorialCharacter>();
			characters.Enqueue(new Steps.TutorialCharacter(Steps.TutorialCharacterType.Lela, Steps.TutorialCharacterPosition.Right, "ShipIntro_Dialogue1_Lela"));
			characters.Enqueue(new Steps.TutorialCharacter(Steps.TutorialCharacterType.Lela, Steps.TutorialCharacterPosition.Right, "ShipIntro_Dialogue2_Lela"));
			characters.Enqueue(new Steps.TutorialCharacter(Steps.TutorialCharacterType.Pelagia, Steps.TutorialCharacterPosition.Left, "ShipIntro_Dialogue3_Pelagia"));
			characters.Enqueue(new Steps.TutorialCharacter(Steps.TutorialCharacterType.Lela, Steps.TutorialCharacterPosition.Right, "ShipIntro_Dialogue4_Lela"));
			_batch.Add(CreateTutorialStepCharacter("gotArchersCharacter", true, characters));
		}
	}
}
