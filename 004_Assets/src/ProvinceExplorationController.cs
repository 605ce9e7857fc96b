/*
 * Places exploration indicators on the world map and decides what a province click does. It
 * registers itself with the unlock status presenter, and each start or finish callback rebuilds
 * the indicators through ShowProvinceExplorations, which always clears the previous ones first.
 * Indicator buttons and shire taps both go to OnClick. OnClick pulses the shires, stops unless the
 * player is online and the province is not busy, and opens the world map. Only if the world map
 * was already open does it go on to start an unlock, offer an instant finish, or start a
 * discovery.
 */
using System;
using System.Collections.Generic;
using Factories;
using HeroLinq;
using HeroUI;
using HeroUI.Presenter;
using HeroUI.Presenter.Objects;
using HeroUI.Presenter.Observers;
using UnityEngine;

public class ProvinceExplorationController : IWaitingTimeObserver, IProvinceUnlockingObserver, IProvinceUnlockStartObserver
{
    const string UPDATE_VIEW_TASK_ID = "ProvinceExplorationController.UPDATE_VIEW_TASK_ID";

    private ProvinceController _provinceController;
    private TimerController _timerController;
    private SupplyController _supplyController;
    private WorldMapViewController _worldMapView;

    /// <summary>
    /// Holds the list from the last rebuild; HandleOnShireTapped searches it.
    /// </summary>
    IEnumerable<IProvincePresenter> explorableProvinces;

    /// <summary>
    /// Holds the indicators now on the map, each owning a border highlight and shire tap actions
    /// that ClearProvinceIndicators undoes.
    /// </summary>
    List<ExplorationIndicator> explorationIndicators = new List<ExplorationIndicator>();

    IUnityResourceInstantiator _uiInstantiator;
    IPrefabFactory _prefabFactory;
    IPopupFactory _popupFactory;
    IViewPresenter _viewPresenter;
    INetworkStatusPresenter _networkStatus;
    IProvinceUnlockingStatusPresenter provinceStatusObserver;
    IUIExecutor _uiStateMachine;

    public ProvinceExplorationController(ProvinceController provinceController,
                                        TimerController timerController,
	                                    SupplyController supplyController,
	                                    IUnityResourceInstantiator uiInstantiator,
	                                    IPopupFactory popupFactory,
	                                    WorldMapViewController worldMapView,
	                                    IViewPresenter viewPresenter,
	                                    IUIExecutor uiStateMachine) 
    {
        this._provinceController = provinceController;

        this._supplyController = supplyController;
        this._timerController = timerController;
        this._uiStateMachine = uiStateMachine;
        this._worldMapView = worldMapView;

        this._viewPresenter = viewPresenter;
        this._prefabFactory = new NotPoolingPrefabFactory(ResourcesManager.Instance);
        this._networkStatus = viewPresenter.NetworkStatus;

        // Registration happens during construction, so rebuild callbacks can arrive from then on.
        this.provinceStatusObserver = this._viewPresenter.GetProvinceUnlockStatusObserver();
        this.provinceStatusObserver.RegisterStartObserver(this);
        this.provinceStatusObserver.RegisterFinishObserver(this);

        this._uiInstantiator = uiInstantiator;
        this._popupFactory = popupFactory;
    }

    public void ShowProvinceExplorations()
    {
        // Clearing runs before the new list is fetched, so the old indicators' provinces are the
        // ones whose borders and tap actions get removed.
        this.ClearProvinceIndicators();

        this.explorableProvinces = this._viewPresenter.GetExplorableProvinces();
        // Discoverable has priority over Exploring; a list with one Discoverable and two Exploring
        // provinces shows only the Discoverable one.
        IProvincePresenter discoverableProvince = this.explorableProvinces.FirstOrDefault(province => province.State == ProvinceState.Discoverable);
        IProvincePresenter explorableProvince = this.explorableProvinces.FirstOrDefault(province => province.State == ProvinceState.Exploring);

        if (discoverableProvince != null)
        {
            this.ShowProvinceExploration(discoverableProvince);
        }
        else if(explorableProvince != null)
        {
            this.ShowProvinceExploration(explorableProvince);
        }
        else
        {
            // With neither state present, every province in the list gets an indicator regardless
            // of its state.
            foreach (var province in this.explorableProvinces)
            {
                this.ShowProvinceExploration(province);
            }
        }
    }

    private void ShowProvinceExploration(IProvincePresenter province)
    {
        Vector3 position = this._worldMapView.CalculateProvincePosition(province.Id);
        Transform parent = this._worldMapView._WorldMapElementsHolder.transform;

        var newProvinceDiscoverer = new ExplorationIndicator(_prefabFactory, this._uiInstantiator, parent, this._networkStatus, this._viewPresenter, this._worldMapView, this._timerController, province);
        newProvinceDiscoverer.Show(province, position);
        // Indicator buttons share OnClick with shire taps.
        newProvinceDiscoverer.OnButtonClicked = this.OnClick;

        foreach (string shire in province.ShiresInProvince)
        {
            // The same method delegate is used here and in ClearProvinceIndicators, so the tap
            // actions can be removed again.
            _worldMapView.AddShireTappedAction(shire, HandleOnShireTapped);
        }

        this.explorationIndicators.Add(newProvinceDiscoverer);
        this._worldMapView.UpdateProvinceBorder(province.Id, true);
    }

    private void HandleOnShireTapped(string shireId)
    {
        // Matches the first province in the last fetched list that contains the shire, whether or
        // not it has an indicator.
        var province = this.explorableProvinces.FirstOrDefault(p => p.ShiresInProvince.Contains(shireId));
        if (province != null)
        {
            this.OnClick(province);
        }
    }

    private void ClearProvinceIndicators()
    {
        foreach (var indicator in explorationIndicators)
        {
            this._worldMapView.UpdateProvinceBorder(indicator.Province.Id, false);
            indicator.Hide();
            foreach (var shireid in indicator.Province.ShiresInProvince)
            {
                _worldMapView.RemoveShireTappedAction(shireid, HandleOnShireTapped);
            }
        }
        
        this.explorationIndicators.Clear();
    }

    private void TryToUnlock(IProvincePresenter province)
    {
        // The confirm callback sends a tracking event and then unlocks; cancel does nothing.
        this._popupFactory.ShowStartProvinceExplorationPopup(province, () => 
        { 
            new Hero.Tracking.TrackExploreData(province).send();
            this.UnlockProvince(province.Id);
            }, 
        () => { });
    }

    private void UnlockProvince(String provinceID)
    {
        this._provinceController.UnlockProvince(provinceID);
    }

    public void OnClick(IProvincePresenter province)
    {
        foreach (var shireid in province.ShiresInProvince)
        {
            // The shires pulse before the checks below, so a click gives visual feedback even when
            // offline or busy.
            _worldMapView.PulseShire(shireid, 0.1f);
        }

        if (this._networkStatus.Status != Hero.Network.NetworkStatus.Online) return;
        if (this._provinceController.IsProvinceBusy(province.Id)) return;

        var provinceID = province.Id;
        // The state is captured before OpenWorldMap; a click from another screen only navigates to
        // the map and stops there.
        var isWorldMap = this._uiStateMachine.CurrentState == State.WorldMap;
        this._uiStateMachine.OpenWorldMap();

        if (!isWorldMap)
        {
            return;
        }

        // Next provinces get the start popup, provinces with time remaining get instant-finish
        // handling, and any other province starts a discovery directly.
        if (this._provinceController._NextProvinces.Contains(provinceID))
        {
            this.TryToUnlock(province);
        }
        else if (this._provinceController.GetRemainingUnlockingTime(provinceID) > 0)
        {
            var instantFinishCost = this._provinceController.CalculateCostForInstantFinish(provinceID);
            // A cost of 30 against a balance of 25 shows the not-enough-diamonds popup for 30; a
            // balance of 30 shows the instant-finish confirmation.
            var hasSufficientHardCurrency = instantFinishCost <= this._supplyController.GetAmountOfHC();
            if (!hasSufficientHardCurrency)
            {
                this._popupFactory.ShowNotEnoughDiamondsPopup(new CostPresenter(this._supplyController.GetHCType(), instantFinishCost), "explore");
            }
            else
            {
                this._popupFactory.ShowInstaFinishProvinceExplorationPopup(province, () => this._provinceController.InstantFinishUnlock(provinceID), () => { });
            }
        }
        else
        {
            this._provinceController.DiscoverProvince(provinceID, 50);
        }
    }

    /// <summary>
    /// Rebuilding on start and finish keeps the indicators in step with each province's state.
    /// </summary>
    public void OnUnlockStart()
    {
        this.ShowProvinceExplorations();
    }

    /// <summary>
    /// Fired when the province unlocking (exploration) is finished
    /// </summary>
    public void FinishedUnlock()
    {
        this.ShowProvinceExplorations();
    }

    /// <summary>
    /// Fired when the province search (discovery) is finished
    /// </summary>
    public void FinishedDiscovery()
    {
        this.ShowProvinceExplorations();
    }

    /// <summary>
    /// Time changes do not trigger a rebuild.
    /// </summary>
    public void RemainingTimeChanged() { }
}
