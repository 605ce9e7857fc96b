/*
 * Point-of-interest popup whose close and battle buttons forward to the owner through OnClose and
 * OnBattle.
 */
using System;
using HeroUI.Presenter.Objects;
using UnityEngine;

namespace HeroUI.Settings.Views
{
	public class PointOfInterestScreenView : BaseScreenView
	{
		public Action OnClose;
		public Action OnBattle;

		public UIButton							BattleButton;
		public UILabel							DescriptionLabel;
		public UILabel							TitleLabel;
		public GameObject						ImageWidget;
		public GameObject						isPlayer;
		public GameObject						isEnemy;
		public GameObject						isBrigand;
		public GameObject						isMerchant;

		/// <summary>
		/// Nothing runs on show, while hiding deactivates the object.
		/// </summary>
		protected override void OnShow()
		{
		}

		protected override void OnHide()
		{
			gameObject.SetActive(false);
		}

		public void OnCloseClicked()
		{
			if (OnClose != null)
				OnClose();
		}

		public void OnBattleClicked()
		{
			if (OnBattle != null)
				OnBattle();
		}
	}
}
