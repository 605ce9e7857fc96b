/*
 * Configures the "BrigandIsland_DualShotIntro" batch for battle mission BI_001_3. It plays a
 * three-line character dialogue, then the "Jerrika_Start" cinematic, then a dual shot message.
 * Steps reach _batch in that order: the first two through the base factory helpers and _batch.Add,
 * the last through a message builder.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Tutorial.Criterias;
using Tutorial.Steps;
using Tutorial.Triggers;
using Tutorial.Views;

namespace Tutorial.Configuration
{
	public class TutorialConfig_BrigandIsland_DualShotIntro : ATutorialBatchConfig
	{
		public TutorialConfig_BrigandIsland_DualShotIntro(int prio) : base(prio)
		{
		}

		protected override void SetId()
		{
			_batchId = "BrigandIsland_DualShotIntro";
		}

		protected override void SetTriggers()
		{
			AddTrigger(new TutorialTriggerGameModule(GameModule.Battle));
			AddTrigger(new TutorialTriggerCurrentMissionId(MissionTrigger.BI_001_3.ToString()));
		}

		protected override void SetPreAndPostConditions()
		{
		}

		protected override void SetSteps()
		{
			// Lines are queued in speaking order, alternating Jerrika on the right and Gillie on
			// the left. A Queue hands them out first in, first out, so the enqueue order is the
			// playback order.
			var characters = new Queue<TutorialCharacter>();
			characters.Enqueue(new TutorialCharacter(TutorialCharacterType.Jerrika, TutorialCharacterPosition.Right,
				"BrigandIsland_Jerrika_Dialogue1_Jerrika"));
			characters.Enqueue(new TutorialCharacter(TutorialCharacterType.Gillie, TutorialCharacterPosition.Left,
				"BrigandIsland_Jerrika_Dialogue2_Gillie"));
			characters.Enqueue(new TutorialCharacter(TutorialCharacterType.Jerrika, TutorialCharacterPosition.Right,
				"BrigandIsland_Jerrika_Dialogue3_Jerrika"));
			
			_batch.Add(CreateTutorialStepCharacter("BrigandIsland_Jerrika_Dialogue", true, characters));
			_batch.Add(CreateTutorialStepCinematic("JerrikaCinematic", true, "Jerrika_Start"));
			
			var message = new TutorialStepMessageBuilder("brigandIslandJerrika01", true, "BrigandIsland_Tutorial_DualShot", TutorialGameAction.Any, string.Empty);
			// The message can be skipped with any tap, and a button press is optional, as set by
			// AnyTapSkips_OptionalButtonPress.
			message.SetBlockingType(UIBlockingType.AnyTapSkips_OptionalButtonPress)
				.CreateAndAddToBatch(_batch);
		}
	}
}
