/*
 * Defines the "BrigandIsland_MortarIntro" batch for battles in mission BI_001_2. It consists of
 * one terrain tutorial step of type Mortar, added to _batch by the builder.
 */
using UnityEngine;

using Tutorial.Criterias;
using Tutorial.Steps;
using Tutorial.Triggers;
using Tutorial.Views;

namespace Tutorial.Configuration
{
	public class TutorialConfig_BrigandIsland_MortarIntro : ATutorialBatchConfig
	{
		public TutorialConfig_BrigandIsland_MortarIntro(int prio) : base(prio)
		{
		}

		protected override void SetId()
		{
			_batchId = "BrigandIsland_MortarIntro";
		}

		protected override void SetTriggers()
		{
			AddTrigger(new TutorialTriggerGameModule(GameModule.Battle));
			AddTrigger(new TutorialTriggerCurrentMissionId(MissionTrigger.BI_001_2.ToString()));
		}

		protected override void SetPreAndPostConditions()
		{
		}

		protected override void SetSteps()
		{
			TutorialArrowHolder arrowHolder = new TutorialArrowHolder();
			var tutorialStepTerrainBuilder = new TutorialStepTerrainBuilder("MortarIntro", true);
			// The terrain step type decides which battle tutorial is shown. The Barrels and
			// LootWagon batches build the same step with a different TutorialType.
			tutorialStepTerrainBuilder.SetTutorialType(TutorialType.Mortar).CreateAndAddToBatch(_batch);
		}
	}
}
