/*
 * Copies a UnitInfoPopupContent into its widgets, shows or hides the popup by activating its game
 * object, and raises OnCancelButtonClick with itself as the argument; hiding the popup on cancel
 * is left to whoever handles that event.
 */
using System;
using UnityEngine;

namespace BattleView
{
	// The unit info popup's view: shows a unit's content and tells when its cancel button is clicked.
	public class UnitInfoPopupHandler : MonoBehaviour
	{
		public UILabel ObjectName;
		public UILabel UnitCount;
		public UISprite ClassIcon;
		public UILabel Ability;
		public UISprite AttackIcon;
		public UILabel Decimate;
		public UILabel TileTitle;
		public UILabel TileDescription;
		public UILabel AttackRange;
		public UILabel MovementRange;
		public UILabel AttackRating;
		public UILabel AverageDamage;
		public UILabel CritMultiplier;
		public UILabel CritRating;
		public UILabel Health;
		public UILabel Defense;
		public UILabel Resist;

		public event Action<UnitInfoPopupHandler> OnCancelButtonClick;

		public void SetUnitInfo( UnitInfoPopupContent content )
		{
			// Every widget must be assigned in the inspector; a missing one throws here and leaves
			// the fields after it unchanged.
			ObjectName.text = content.ObjectName;
			UnitCount.text = content.UnitCount;
			// The icons take sprite names from the content rather than text.
			ClassIcon.spriteName = content.ClassIconName;
			Ability.text = content.Ability;
			AttackIcon.spriteName = content.AttackIconName;
			Decimate.text = content.Decimate;
			TileTitle.text = content.TileTitle;
			TileDescription.text = content.TileDescription;
			AttackRange.text = content.AttackRange;
			MovementRange.text = content.MovementRange;
			AttackRating.text = content.AttackRating;
			AverageDamage.text = content.AverageDamage;
			CritMultiplier.text = content.CritMultiplier;
			CritRating.text = content.CritRating;
			Health.text = content.Health;
			Defense.text = content.Defense;
			Resist.text = content.Resist;
		}

		public void Show()
		{
			gameObject.SetActive( true );
		}

		public void Hide()
		{
			// Deactivating the object also stops its components' Update calls until Show runs
			// again.
			gameObject.SetActive( false );
		}

		// Called by the cancel button.
		public void HandleOnCancelButtonClick()
		{
			if ( OnCancelButtonClick != null )
			{
				OnCancelButtonClick( this );
			}
		}
	}
}
