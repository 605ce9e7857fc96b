/*
 * After a won battle, reported at the BattleEndedAfterResults entry point, and at tutorial
 * progress 10, this batch plays a four-line dialogue between Pelagia and Gillie. Each line carries
 * an OnrampFunnel value, from Grubak_Dialogue_4 through Grubak_Dialogue_6, passed to
 * TutorialCharacter along with its text key.
 */
using System.Collections.Generic;
using Hero.Tracking;
using Tutorial.Triggers;
using Tutorial.Steps;

namespace Tutorial
{
	class TutorialConfig_CritIntro : Configuration.ATutorialBatchConfig
	{
		public TutorialConfig_CritIntro(int prio) : base(prio)
		{
		}

		protected override void SetId()
		{
			_batchId = "CritIntro";
		}

		protected override void SetTriggers()
		{
			AddTrigger(new TutorialTriggerGameModule(GameModule.Battle));
			AddTrigger(new TutorialTriggerProgress(10));
			AddTrigger(new TutorialTriggerEntryPoint(TutorialEntryPoint.BattleEndedAfterResults, "won"));
		}

		protected override void SetPreAndPostConditions()
		{
		}

		protected override void SetSteps()
		{
			// The queue order is the speaking order. The third line reuses Gillie with funnel
			// Grubak_Dialogue_5_1, which sits between the _5 and _6 entries.
			var characters = new Queue<TutorialCharacter>();
			characters.Enqueue(new TutorialCharacter(TutorialCharacterType.Pelagia, TutorialCharacterPosition.Left,
				"NastyBlade_Dialogue1_Pelagia", OnrampFunnel.Grubak_Dialogue_4));
			characters.Enqueue(new TutorialCharacter(TutorialCharacterType.Gillie, TutorialCharacterPosition.Right,
				"NastyBlade_Dialogue2_Gillie", OnrampFunnel.Grubak_Dialogue_5));
			characters.Enqueue(new TutorialCharacter(TutorialCharacterType.Gillie, TutorialCharacterPosition.Right,
				"NastyBlade_Dialogue3_Gillie", OnrampFunnel.Grubak_Dialogue_5_1));
			characters.Enqueue(new TutorialCharacter(TutorialCharacterType.Pelagia, TutorialCharacterPosition.Left,
				"NastyBlade_Dialogue4_Pelagia", OnrampFunnel.Grubak_Dialogue_6));

			_batch.Add(CreateTutorialStepCharacter("critIntroCharacter", true, characters));
		}
	}
}
