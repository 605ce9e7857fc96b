/*
 * Defines the "BrigandIsland_BarrelsIntro" batch for battles in mission BI_001_1. It consists of
 * one terrain tutorial step of type Barrels, added to _batch by the builder.
 */
using UnityEngine;

using Tutorial.Criterias;
using Tutorial.Steps;
using Tutorial.Triggers;
using Tutorial.Views;

namespace Tutorial.Configuration
{
	public class TutorialConfig_BrigandIsland_BarrelsIntro : ATutorialBatchConfig
	{
		public TutorialConfig_BrigandIsland_BarrelsIntro(int prio) : base(prio)
		{
		}

		protected override void SetId()
		{
			_batchId = "BrigandIsland_BarrelsIntro";
		}

		protected override void SetTriggers()
		{
			AddTrigger(new TutorialTriggerGameModule(GameModule.Battle));
			// The trigger compares against the string name of MissionTrigger.BI_001_1. MortarIntro
			// and DualShotIntro use BI_001_2 and BI_001_3 in the same way.
			AddTrigger(new TutorialTriggerCurrentMissionId(MissionTrigger.BI_001_1.ToString()));
		}

		protected override void SetPreAndPostConditions()
		{
		}

		protected override void SetSteps()
		{
			TutorialArrowHolder arrowHolder = new TutorialArrowHolder();
			var tutorialStepTerrainBuilder = new TutorialStepTerrainBuilder("BarrelsIntro", true);
			tutorialStepTerrainBuilder.SetTutorialType(TutorialType.Barrels).CreateAndAddToBatch(_batch);
		}
	}
}
