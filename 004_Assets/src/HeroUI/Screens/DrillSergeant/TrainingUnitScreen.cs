/*
 * Controls the unit area of the training screen: the portrait grid, the selected regiment and a
 * map of subcategory screens in which only Stats is filled. The constructor builds that stats
 * screen, initializes the view and loads the unlocked regiments. Selecting a regiment moves the
 * upgrade-event subscription from the old regiment to the new one, and those events redraw or
 * reset the stats.
 */
using System;
using HeroLinq;
using System.Collections.Generic;

using HeroUI.Presenter;
using HeroUI.Presenter.Observers;
using HeroUI.Presenter.Objects;

using UnityEngine;
using HeroUI.Screens.Barracks;
using HeroUI.Screens.General;
using HeroUI.Widgets;

namespace HeroUI.Screens.DrillSergeant
{
	public class TrainingUnitScreen : IRegimentUpgradeObserver
	{
		private TrainingUnitScreenView _view;
		private IViewPresenter _presenter;
		private IUnityResourceInstantiator _instantiator;
		private RegimentStatsScreen _statsScreen;
		private IUserResourcePresenter _resourcePresenter;
		private Action _onTrain;

		private IRegimentPresenter _regiment;
		private IUpgradePresenter _upgrade;

		/// <summary>
		/// StatWidgets and SetUpgradeSubcategoryScreen index Stats directly, so that entry must
		/// exist.
		/// </summary>
		Dictionary<UpgradeSubcategory, ITrainingSubcategoryUnitScreen> _trainingSubcategories;

		public TrainingUnitScreen(TrainingUnitScreenView view, IViewPresenter presenter, IUnityResourceInstantiator instantiator)
		{
			_view = view;
			_presenter = presenter;
			_instantiator = instantiator;

			_trainingSubcategories = new Dictionary<UpgradeSubcategory, ITrainingSubcategoryUnitScreen>();
			TrainingStatsScreenView statsView = _instantiator.GetInstance<TrainingStatsScreenView>(_view.UnitSpecificCardInfo, Vector3.zero, true);
			TrainingStatsScreen statsScreen = new TrainingStatsScreen(statsView, _presenter, _instantiator);
			_trainingSubcategories[UpgradeSubcategory.Stats] = statsScreen;

			_view.Init(_presenter);
			LoadRegiments(presenter.GetUnlockedPlayerRegiments());
			// Delegate.Combine appends this handler to any the view already has instead of
			// replacing them.
			view.OnTrain = (Action)Delegate.Combine(view.OnTrain, new Action(this.OnTrainClick));
		}

		public Action OnTrain {
			get { return _onTrain; }
			set { _onTrain = value; }
		}

		public IDictionary<StatType, ARegimentStatWidget> StatWidgets {
			get {
				return _trainingSubcategories[UpgradeSubcategory.Stats].StatWidgets;
			}
		}

		public void LoadRegiments(List<IRegimentPresenter> regiments)
		{
			_view.LoadRegiments(_instantiator, regiments);
		}

		public void TeleportScrollViewTo(IRegimentPresenter regiment, bool teleport = true)
		{
			_view.TeleportScrollViewTo(regiment, teleport);
		}

		/// <summary>
		/// Selects the regiment.
		/// </summary>
		/// <param name="regiment">Regiment.</param>
		public void SelectRegiment(IRegimentPresenter regiment)
		{
			if ( _regiment != null )
				_regiment.UnlistenUpgrade ( this );
			_regiment = regiment;
			_regiment.ListenUpgrade( this );
			_view.SelectRegiment(regiment);
			TeleportScrollViewTo(regiment, false);
			ShowStats();
		}

		public void UnselectRegiment()
		{
			if ( _regiment != null )
				_regiment.UnlistenUpgrade ( this );
			_regiment = null;
			_view.UnselectRegiment ();
		}

        /// <summary>
        /// Reselecting _regiment afterwards resubscribes it and redraws its stats with no upgrade.
        /// </summary>
        public void UnselectUpgrade()
		{
			_upgrade = null;
			_view.Selected(false);
			HideSubcategories();
			if(_regiment != null)
			{
				SelectRegiment(_regiment);
			}
		}

		public void SelectUpgrade(IUpgradePresenter upgrade)
		{
			_upgrade = upgrade;
			ShowStats();
		}

		/// <summary>
		/// The old subcategory screen is hidden first, and with no regiment nothing is shown again.
		/// Otherwise the Stats screen is picked, shown and filled.
		/// </summary>
		private void ShowStats()
		{
			// Cleanup first
			if (upgradeSubcategoryScreen != null) {
				upgradeSubcategoryScreen.Hide ();
			}
			if ( _regiment == null )
				return;

			IUpgradePresenter upgrade = _upgrade;

			SetUpgradeSubcategoryScreen(upgrade);
			upgradeSubcategoryScreen.Show ();

			if (upgradeSubcategoryScreen != null) {
				upgradeSubcategoryScreen.ShowFor(_regiment, _upgrade);
			}
		}

		/// <summary>
		/// Null until ShowStats has run with a regiment, yet FlashChangedStats and
		/// HideStatIncreaseWidget dereference it.
		/// </summary>
		ITrainingSubcategoryUnitScreen upgradeSubcategoryScreen;

		private void SetUpgradeSubcategoryScreen(IUpgradePresenter upgrade) // NOTE: Later this could be based on upgrade subcategory!
        {
            upgradeSubcategoryScreen = _trainingSubcategories[UpgradeSubcategory.Stats];
		}

		public void RegisterToGrid(Action<RegimentPortraitWidget> action)
		{
			_view.RegimentGrid.RegisterClickObserver(action);
		}

		public void UnregisterFromGrid(Action<RegimentPortraitWidget> action)
		{
			_view.RegimentGrid.UnregisterClickObserver(action);
		}

		public void OnTrainClick()
		{
			if ( _onTrain != null )
				_onTrain();
		}

		void HideSubcategories()
		{
			foreach (var sub in _trainingSubcategories.Values) {
				sub.Hide();
			}
		}

		/// <summary>
		/// UnselectUpgrade reselects and resubscribes the regiment, and UnselectRegiment then drops
		/// that subscription.
		/// </summary>
		public void Close()
		{
			UnselectUpgrade();
			UnselectRegiment ();
			_view.Close();
			HideSubcategories();
		}

		public void UpdatePortraitOfRegiment(IRegimentPresenter regiment)
		{
			_view.RegimentGrid.UpdateWidgetOf(regiment);
		}

		public void HideStatIncreaseWidget()	
		{
			upgradeSubcategoryScreen.HideStatIncreaseWidget();
		}

		/// <summary>
		/// Upgrade started.
		/// </summary>
		/// <param name="regiment">Regiment. This was the regiment, whose upgrade started</param>
		/// <param name="upgrade">Upgrade. This upgrade started.</param>
		public void UpgradeStarted (IRegimentPresenter regiment, IRegimentUpgradeSetItemPresenter upgrade)
		{
		}
		
		/// <summary>
		/// Upgrade finished.
		/// </summary>
		/// <param name="regiment">Regiment. This was the regiment, whose upgrade finished</param>
		/// <param name="upgrade">Upgrade. This upgrade finished.</param>
		public void UpgradeFinished (IRegimentPresenter regiment, IRegimentUpgradeSetItemPresenter upgrade)
		{
			ShowStats ();
		}
		
		/// <summary>
		/// Upgrade applied.
		/// </summary>
		/// <param name="regiment">Regiment. This was the regiment, to which the upgrade was applied to.</param>
		public void UpgradeApplied (IRegimentPresenter regiment)
		{
			UnselectUpgrade ();
		}

		public void RemainingTimeChanged ()
		{
		}

		/// <summary>
		/// Keys and values are paired by index, and every stat that is not Neutral flashes.
		/// Example: health 100 to 110 and speed 5 to 5 flashes only health.
		/// </summary>
		public void FlashChangedStats(IStatsPresenter statsBefore, IStatsPresenter statsAfter)
		{
			var statDiffs = new ComparedStatsPresenter(statsBefore, statsAfter);
			var flashStatTypes = new List<StatType>();
			for (int i = 0; i < statDiffs.Stats.Values.Count; i++) {
				var val = statDiffs.Stats.Values[i];
				if (val.Comparision != ComparisionType.Neutral) {
					flashStatTypes.Add (statDiffs.Stats.Keys[i]);
				}
			}

			upgradeSubcategoryScreen.FlashStats(flashStatTypes);
		}
	}
}
