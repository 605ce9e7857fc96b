/*
 * Declares the world map batch "WorldMap_Batch31". Its triggers are the world map game module and
 * tutorial progress 27, registered through AddTrigger on the ATutorialBatchConfig base.
 */
using UnityEngine;
using Tutorial.Criterias;
using Tutorial.Preconditions;
using Tutorial.Steps;
using Tutorial.Triggers;
using Tutorial.Views;

namespace Tutorial.Configuration
{
	public class TutorialConfigWorldMap_Batch31 : ATutorialBatchConfig
	{
		public TutorialConfigWorldMap_Batch31(int prio) : base(prio)
		{
		}

		protected override void SetId()
		{
			_batchId = "WorldMap_Batch31";
		}

		protected override void SetTriggers()
		{
			AddTrigger(new TutorialTriggerGameModule(GameModule.WorldMap));
			AddTrigger(new TutorialTriggerProgress(27));
		}

		protected override void SetPreAndPostConditions()
		{
		}

		protected override void SetSteps()
		{
		}
	}
}
