/*
 * A reward preview with one colored section for items and one for training cards, which opens a
 * tooltip on click. Init resets both rarity sets to empty. Each Show method replaces one set, or
 * hides its section when given an empty set. HandleOnClicked builds a combined presenter from the
 * current sets for the tooltip.
 */
using System.Collections.Generic;
using HeroLinq;
using UnityEngine;
using HeroUI.Tooltips;
using HeroUI.Presenter.Objects;

namespace HeroUI.Widgets {
	public class ItemOrTrainingCardRewardPreviewWidget : HeroUIWidget {

		public ColoredRewardPreviewWidget ItemPreviewWidget;
		public ColoredRewardPreviewWidget TrainingCardPreviewWidget;
		public UIGrid CenterGrid;

		private ITooltipManager tooltipManager;
		private IEnumerable<IRarityPresenter> itemRarities;
		private IEnumerable<IRarityPresenter> trainingCardRarities;
		private string category;

		public void Init(ITooltipManager tooltipManager, string category) {
			this.tooltipManager = tooltipManager;
			itemRarities = Enumerable.Empty<IRarityPresenter>();
			trainingCardRarities = Enumerable.Empty<IRarityPresenter>();
			this.category = category;
		}

		public void ShowItemColors(IEnumerable<IRarityPresenter> rarities) {
			// Count() enumerates the whole sequence. An empty sequence hides the section and
			// repositions the grid, but the stored rarities are not replaced, so an earlier
			// non-empty set still feeds the tooltip.
			if (rarities.Count() != 0) {
				ItemPreviewWidget.gameObject.SetActive(true);
				itemRarities = rarities;
				ItemPreviewWidget.Show(rarities);
			} else {
				ItemPreviewWidget.gameObject.SetActive(false);
				CenterGrid.Reposition();
			}
		}

		public void ShowTrainingCardColors(IEnumerable<IRarityPresenter> rarities) {
			if (rarities.Count() != 0) {
				TrainingCardPreviewWidget.gameObject.SetActive(true);
				trainingCardRarities = rarities;
				TrainingCardPreviewWidget.Show(rarities);
			} else {
				TrainingCardPreviewWidget.gameObject.SetActive(false);
				CenterGrid.Reposition();
			}
		}

		public void HandleOnClicked() {
			// Before Init the tooltip manager is null, so clicks do nothing.
			if (tooltipManager != null) {
				var presenter = new BattleBriefingItemOrUpgradePreviewPresenter(itemRarities, trainingCardRarities);
				tooltipManager.CreateTooltipIfNecessary((IBattleBriefingItemOrUpgradePreviewPresenter)presenter, transform.position, category);
			}
		}
	}
}
