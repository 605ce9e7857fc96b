/*
 * A loot reward icon. Once Show has stored a tooltip manager, a click opens a localized loot
 * tooltip at the icon's position.
 */
using HeroUI.Presenter.Objects;
using HeroUI.Tooltips;

namespace HeroUI.Widgets {
	public class LootRewardPreviewWidget : HeroUIWidget {

		public UISprite LootSprite;

		private ITooltipManager tooltipManager;

		public void Show(ITooltipManager tooltipManager) {
			this.tooltipManager = tooltipManager;
			LootSprite.spriteName = "Reward_Icon_LootWagon";
		}

		/// <summary>
		/// There is no null check here, so Show must run before any click.
		/// </summary>
		public void HandleOnClicked() {
			tooltipManager.CreateTooltipIfNecessary(LocalizationManager.GetLocalizedString("WorldMap_BattleBriefing_Loot"), transform.position, "lootwagon");
		}
	}
}
