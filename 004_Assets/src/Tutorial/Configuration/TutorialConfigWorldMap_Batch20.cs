/*
 * Sets up the batch with id "GatchaHarbourOpenTutorial", which targets the world map and the shop
 * item "gatcha1_x1". Its steps show an intro message and then a 3D arrow over the Gatcha_01 map
 * object. Each Set override hands its part to the ATutorialBatchConfig base: triggers through
 * AddTrigger, and cancel criteria and steps onto _batch. Steps are appended in the order they are
 * built, so the message is added before the arrow.
 */
using Hero.Tracking;
using Tutorial.Criterias;
using Tutorial.Preconditions;
using Tutorial.Steps;
using Tutorial.Triggers;
using Tutorial.Views;
using UnityEngine;

namespace Tutorial.Configuration
{
	public class TutorialConfigWorldMap_Batch20 : ATutorialBatchConfig
	{
		public TutorialConfigWorldMap_Batch20(int prio)
		: base(prio)
		{
		}
		
		protected override void SetId()
		{
			this._batchId = "GatchaHarbourOpenTutorial";
		}
		
		protected override void SetTriggers()
		{
			//TutorialBatch basically should be executed in the worldmap 
			AddTrigger(new TutorialTriggerGameModule(GameModule.WorldMap));
			// The entry point value is the string name of HeroUI.State.WorldMap, produced by
			// ToString, so it is matched as text rather than as the enum.
			AddTrigger(new TutorialTriggerEntryPoint(TutorialEntryPoint.ChangedUIState, HeroUI.State.WorldMap.ToString()));
			AddTrigger(new TutorialTriggerWorldMapShopItemAvailable("gatcha1_x1"));
		}
		
		protected override void SetPreAndPostConditions()
		{
		}
		
		protected override void SetCancelCriterias()
		{
			base.SetCancelCriterias();
			SetCancelOnExitFromState(HeroUI.State.WorldMap, false);
			// This adds a cancel criterion on top of the base ones and on leaving the world map: a
			// ChangedWorldMapState game action carrying the Settings state name, so opening the
			// world map settings cancels the batch.
			var wmSettingsMenu = new GameActionCriteria(false);
			wmSettingsMenu.Init(TutorialGameAction.ChangedWorldMapState, HeroUIWorldmapState.Settings.ToString(), false);
			_batch.AddCancelCriteria(wmSettingsMenu);
		}
		
		protected override void SetSteps()
		{
			var arrowHolder = new TutorialArrowHolder();
			
			var focusOnGatchaPrecondition = new FocusWorldMapOnObjectPrecondition("Gatcha_01", true, false);
			
			var gatchaIntroText = new TutorialStepMessageBuilder("gachaIntroText", true, "ShipIntro_Tutorial0_General",
			                                                                 TutorialGameAction.Any, "freeGacha0");
			// Any tap dismisses this message whatever was tapped, and the blocked-interaction
			// indicator is shown while it is up.
			gatchaIntroText.SetBlockingType(UIBlockingType.AnyTapSkips_IgnoringEverything)
				.ShowBlockedInteractionIndicator(true)
				.CreateAndAddToBatch(_batch);
			
			var showGatchaShipStep = new TutorialStepArrowIn3dBuilder("showGatchaShip", false, arrowHolder);
			// The arrow is attached to the C01_T001_TokenPos object and uses "freeGatcha" as its
			// action parameter. Its own precondition focuses the world map on Gatcha_01.
			showGatchaShipStep.SetAction(TutorialGameAction.Any, "freeGatcha")
				.SetText("ShipIntro_Tutorial1_Collect")
				.SetMessageBoxPosition(MessageBoxPosition.Bottom)
				.SetAttachableName("C01_T001_TokenPos")
				.AddPrecondition(new FocusWorldMapOnObjectPrecondition("Gatcha_01", true, false))
				.CreateAndAddToBatch(_batch);
		}
	}
}
