/*
 * Unity view for the training screen: it fills the regiment grid with fixed display options and
 * toggles the selected-unit state. While an upgrade is shown, it listens to the hard-currency
 * resource so the train button refreshes. Init must run before ShowTrain or Close, because both
 * use the resource presenter that Init fetches.
 */
using System.Collections.Generic;
using HeroUI.Presenter;
using HeroUI.Presenter.Objects;
using HeroUI.Widgets;
using UnityEngine;

namespace HeroUI.Screens.DrillSergeant
{
	public class TrainingUnitScreenView : MonoBehaviour, IUserResourceChangeObserver
	{
		public RegimentPortraitGridWidget RegimentGrid;
		public Transform UnitSpecificCardInfo;
		public GameObject UnitSelectedState;

		private IUserResourcePresenter _resourcePresenter;
		private IUpgradePresenter _upgrade;
		private System.Action _onTrain;

		/// <summary>
		/// Passed to the grid on every LoadRegiments: upgrade improvements are shown with progress
		/// bars and refreshed when gold changes.
		/// </summary>
		private RegimentDisplayOptions _options = new RegimentDisplayOptions
		{
			ProgressBar = true,
			KeepImprovementHidden = false,
			ImprovementType = RegimentImprovementType.Upgrade,
			RefreshOnGoldChange = true
		};

		public System.Action OnTrain
		{
			get { return _onTrain; }
			set { _onTrain = value; }
		}

		public void LoadRegiments(IUnityResourceInstantiator instantiator, List<IRegimentPresenter> regiments)
		{
			RegimentGrid.Clear(regiments);
			RegimentGrid.Show(instantiator, regiments, _options);
		}

		public void Init(IViewPresenter presenter)
		{
			_resourcePresenter = presenter.GetPlayerResource("hardCurrency");
		}

		public void TeleportScrollViewTo(IRegimentPresenter regiment, bool teleport = true)
		{
			RegimentGrid.TeleportScrollViewTo(regiment, teleport);
		}

		public void SelectRegiment(IRegimentPresenter regiment)
		{
			Selected(true);
			RegimentGrid.SelectWidgetOf(regiment);
		}

		public void UnselectRegiment()
		{
			Selected(false);
			RegimentGrid.UnselectWidgets();
		}

		public void OnTrainClick()
		{
			if (OnTrain != null)
				OnTrain();
		}

		public void Close()
		{
			Selected(false);
			_resourcePresenter.UnlistenChange(this);
		}

		/// <summary>
		/// The amount is ignored; a refresh happens only after ShowTrain has stored an upgrade.
		/// </summary>
		public void ResourceChanged(int amount)
		{
			if (_upgrade != null)
				RefreshTrainButton(_upgrade);
		}

		public void ResourceGranted(Vector3? origin)
		{
		}

		public void ShowTrain(IUpgradePresenter upgrade)
		{
			_upgrade = upgrade;

			// Paired with the UnlistenChange call in Close.
			_resourcePresenter.ListenChange(this);
			RefreshTrainButton(upgrade);
		}

		private void RefreshTrainButton(IUpgradePresenter upgrade)
		{
		}

		public void HideTrain()
		{
		}

		/// <summary>
		/// Shared by select, unselect and close to switch the selected-state object on or off.
		/// </summary>
		public void Selected(bool selected)
		{
			UnitSelectedState.SetActive(selected);
		}
	}
}
