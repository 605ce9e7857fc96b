/*
 * Holds the drill sergeant panel's scene references: the unit inspection view, the card grid, the
 * build tweens and the consumable buttons. It turns button clicks into optional callbacks that its
 * screen assigns. Show and Hide only toggle the game object.
 */
using System;
using HeroUI.Widgets;
using UnityEngine;

namespace HeroUI.Screens.DrillSergeant
{
	public class DrillSergeantScreenView : BaseScreenView
	{
		public UIRect CurrentTrainingAnchor;
		public TrainingUnitScreenView UnitInspection;
		public TrainingCardGridWidget UpgradeCardSets;

		public UITweener BuildUpTween;
		public UITweener BuildDownTween;


		// Consumables button
		[Header("Consumables")]
		public GameObject ConsumableAvailableIndicator;
		public GameObject ConsumablesButton;
		public GameObject ConsumablesUnavailableButton;


		public Action OnOpenConsumablePopup { get; set; }
		public Action<Vector3> OnConsumableLockedPressed { get; set; }

		protected override void OnShow()
		{
			gameObject.SetActive(true);
		}

		protected override void OnHide()
		{
			gameObject.SetActive(false);
		}

		public void UserCanApplyConsumable(bool canApply) {
			ConsumableAvailableIndicator.SetActive (canApply);
		}

		public void OnOpenConsumablePopupClick()
		{
			if(OnOpenConsumablePopup != null)
			{
				OnOpenConsumablePopup();
			}
		}

		public void OnConsumablesUnavailableClick()
		{
			if(OnConsumableLockedPressed != null)
			{
				// Passes the locked button's world position, which the screen uses to place the
				// tooltip.
				OnConsumableLockedPressed(ConsumablesUnavailableButton.transform.position);
			}
		}
	}
}
