/*
 * Declares the world map batch "WorldMap_Batch32". Its triggers are the world map game module and
 * tutorial progress 30, added through AddTrigger on the ATutorialBatchConfig base.
 */
using UnityEngine;
using Tutorial.Criterias;
using Tutorial.Steps;
using Tutorial.Triggers;
using Tutorial.Views;

namespace Tutorial.Configuration
{
	public class TutorialConfigWorldMap_Batch32 : ATutorialBatchConfig
	{
		public TutorialConfigWorldMap_Batch32(int prio) : base(prio)
		{
		}

		protected override void SetId()
		{
			_batchId = "WorldMap_Batch32";
		}

		protected override void SetTriggers()
		{
			AddTrigger(new TutorialTriggerGameModule(GameModule.WorldMap));
			AddTrigger(new TutorialTriggerProgress(30));
		}

		protected override void SetPreAndPostConditions()
		{
		}

		protected override void SetSteps()
		{
		}
	}
}
