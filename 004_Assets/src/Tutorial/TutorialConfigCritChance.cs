/*
 * Shows two critical-chance messages when an unequipped item with a CriticalChance attribute is
 * inspected. Both message steps complete on AbilityUsed and carry a FullscreenBlockedPrecondition
 * for that action. Only the second one also names Nav_Barracks_Button.
 */
namespace Tutorial {
	using Tutorial.Preconditions;
	internal class TutorialConfigCritChance : Configuration.ATutorialBatchConfig {
		public TutorialConfigCritChance(int prio)
			: base(prio) {
		}

		protected override void SetId() { _batchId = "TutorialCritChance"; }

		protected override void SetTriggers() {
			// The entry-point string is "unequipped", so this batch is tied to inspecting items
			// that are not equipped.
			AddTrigger(new Tutorial.Triggers.TutorialTriggerEntryPoint(TutorialEntryPoint.InspectEquipItem, "unequipped"));
			AddTrigger(new Tutorial.Triggers.TriggerInspectedItemHasAttribute(HeroUI.Presenter.Objects.StatType.CriticalChance));
		}

		protected override void SetPreAndPostConditions() { }


		protected override void SetSteps() {
			// The first message passes no button name to its fullscreen precondition.
			new Steps.TutorialStepMessageBuilder("critIntroTextBox", true, "Crit_Tutorial1_Intro", TutorialGameAction.AbilityUsed, string.Empty)
				.AddPrecondition(new FullscreenBlockedPrecondition(TutorialGameAction.AbilityUsed, string.Empty))
				.CreateAndAddToBatch(_batch);
			
			// Same action as the first message, but this precondition also names
			// Nav_Barracks_Button.
			new Steps.TutorialStepMessageBuilder("critValuesTextBox", true, "Crit_Tutorial2_Values", TutorialGameAction.AbilityUsed, string.Empty)
				.AddPrecondition(new FullscreenBlockedPrecondition(TutorialGameAction.AbilityUsed, string.Empty, "Nav_Barracks_Button"))
				.CreateAndAddToBatch(_batch);
		}
	}
}
