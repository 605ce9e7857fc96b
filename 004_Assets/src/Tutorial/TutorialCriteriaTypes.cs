/*
 * Defines the tutorial vocabulary. Entry points name the game moments a tutorial is tied to, game
 * actions name the events passed to steps and criteria, and IStepCompleteCriteria evaluates those
 * actions. A criterion is started and stopped, receives each action with an id, reports through
 * its settable success action, and can mark itself as a fail state and report failure. Both enums
 * end in Any.
 */
using System;

namespace Tutorial
{
	public enum TutorialEntryPoint
	{
		ChangedModule,
		BattleEndedWithoutLoot,
		BattleEnded,
		BattleEndedAfterResults,
		BattleStarted,
		ChangedUIState,
		FinishedTutorial,
		GatchaRevealed,
		LiberationRewardsReceived,
		ForgeSelectedItem,
		InspectEquipItem,
		InspectForgeItem,
		ProvinceDiscovered,
		ShireLiberated,
		InAppProductsLoaded,
		Any
	}

	public enum TutorialGameAction
	{
		SelectUnit,
		SelectTile,
		ConfirmInteraction,
		ConfirmMovement,
		ChangeTurn,
		BattleFinished,
		AbilityUsed,
		AbilitySelected,
		UnitInfoButtonPressed,
		PlaceUnit,
		BattleIconSelected,
		GoToBattle,
		OpenDrillSgt,
		OpenForge,
		OpenBarracks,
		WorldShopItemTapped,
		ChangedWorldMapState,
		ChangedModule,
		Custom,
		Any
	}

	namespace Criterias
	{
		public interface IStepCompleteCriteria
		{
			Action _OnSuccess { get; set; }
			bool _IsFailState { get; }
			void Start();
			void Stop();
			bool Failed();
			void EvaluateGameAction(TutorialGameAction action, string id);
		}
	}
}
