/*
 * Runs a LootWagon terrain tutorial during battle when the current map contains the
 * Prop_LootWagon_01 item.
 */
using UnityEngine;
using Tutorial.Criterias;
using Tutorial.Steps;
using Tutorial.Triggers;
using Tutorial.Views;

namespace Tutorial.Configuration
{
	public class TutorialConfig_LootWagonIntro : ATutorialBatchConfig
	{
		public TutorialConfig_LootWagonIntro(int prio) : base(prio)
		{
		}

		protected override void SetId()
		{
			_batchId = "TutorialConfig_LootWagonIntro";
		}

		protected override void SetTriggers()
		{
			AddTrigger(new TriggerCurrentMapHasItem("Prop_LootWagon_01"));
			AddTrigger(new TutorialTriggerGameModule(GameModule.Battle));
		}

		protected override void SetPreAndPostConditions()
		{
		}

		protected override void SetSteps()
		{
			TutorialArrowHolder arrowHolder = new TutorialArrowHolder();
			TutorialStepTerrainBuilder tutorialStepTerrainBuilder = new TutorialStepTerrainBuilder("LootWagonIntro", true);
			// The single terrain step is added to _batch through the builder. The Barrels and
			// Mortar batches build the same step with a different TutorialType.
			tutorialStepTerrainBuilder.SetTutorialType(TutorialType.LootWagon).CreateAndAddToBatch(_batch);
		}
	}
}
