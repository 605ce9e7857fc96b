/*
 * Introduces the first counter-attack mission on the world map when a mission with the
 * first_pve_counter_spawn id exists. It plays a two-line dialogue and then shows a 3D arrow over
 * that mission. The mission's element name and id are resolved while the steps are built, through
 * GetReachableMissionElement and GetReachableMissionId. Leaving the world map cancels the batch.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using Tutorial.Criterias;
using Tutorial.Preconditions;
using Tutorial.Steps;
using Tutorial.Triggers;
using Tutorial.Views;
using Hero.Tracking;
using Tutorial.Configuration;

namespace Tutorial
{
	class TutorialConfig_CounterAttackIntro : ATutorialBatchConfig
	{
		public TutorialConfig_CounterAttackIntro(int prio) : base(prio)
		{
		}

		protected override void SetId()
		{
			_batchId = "TutorialConfig_CounterAttackIntro";
		}

		protected override void SetTriggers()
		{
			AddTrigger(new TutorialTriggerGameModule(GameModule.WorldMap));
			AddTrigger(new TutorialTriggerUIState(HeroUI.State.WorldMap, false));
			AddTrigger(new TutorialTriggerHasMissionWithId(MissionTrigger.first_pve_counter_spawn.ToString()));
		}

		protected override void SetPreAndPostConditions()
		{
		}

		protected override void SetCancelCriterias()
		{
			base.SetCancelCriterias();
			SetCancelOnExitFromState(HeroUI.State.WorldMap, false);
		}

		protected override void SetSteps()
		{
			var arrowHolder = new TutorialArrowHolder();
			
			// Lela speaks first on the left, then Taras on the right, in queue order.
			var characters = new Queue<TutorialCharacter>();
			characters.Enqueue(new TutorialCharacter(TutorialCharacterType.Lela, TutorialCharacterPosition.Left,
				"CounterAttackIntro_Dialogue1_Lela"));
			characters.Enqueue(new TutorialCharacter(TutorialCharacterType.Taras, TutorialCharacterPosition.Right,
				"CounterAttackIntro_Dialogue2_Taras"));
			_batch.Add(CreateTutorialStepCharacter("counterAttackDialogue", true, characters));

			// Both lookups use the same MissionTrigger name string. The element name serves as the
			// arrow attachment and as the focus target, and the mission id becomes the step's
			// action parameter.
			var attachableName = GetReachableMissionElement(MissionTrigger.first_pve_counter_spawn.ToString());
			var missionIdToPlay = GetReachableMissionId(MissionTrigger.first_pve_counter_spawn.ToString());
			
			//arrow over independent battle on the worldmap
			
			var tutorialStepArrowOverCounterAttackOnWorldMap = new TutorialStepArrowIn3dBuilder("counterAttackWorldMap", true, arrowHolder);
			// The focus precondition uses the looked-up element, so the map is focused on the same
			// object the arrow is attached to.
			tutorialStepArrowOverCounterAttackOnWorldMap.SetAction(TutorialGameAction.Any, missionIdToPlay)
				.SetText(string.Empty)
				.SetAttachableName(attachableName)
				.AddPrecondition(new FocusWorldMapOnObjectPrecondition(attachableName, true, false))
				.CreateAndAddToBatch(_batch);
		}
	}
}
