/*
 * Drives a point of interest on the world map by handing its behaviour to a strategy object chosen
 * from the point's type. The constructor and Update both rebuild the strategy, disposing the
 * previous one first. The strategy then supplies the indicator path, post-processes the indicator,
 * decides whether a nameplate is shown and handles taps. The tap handler is attached to the shire
 * view only while the element is not blocked, and a tap on the nameplate is routed back through
 * the same shire tap event.
 */
using Parsed;
using System;
using UnityEngine;

public class PointOfInterestElement : WorldMapElement {

	private PointOfInterest _poi;
	private HeroUI.IUIExecutor _uiExecutor;
	private HeroUI.Presenter.IViewPresenter _viewPresenter;
	private APlayableMission _mission;
  private IPointOfInterestStrategy _strategy;
	/// <summary>
	/// True while the point is blocked; set from the constructor's isBlocked argument and from
	/// Update's blocking flag.
	/// </summary>
	private bool _isUnlocking;

	protected NamePlateIndicator _namePlateIndicator;
	private HeroUI.IUnityResourceInstantiator _uiInstantiator;
	private GameObject _ui2DHolder;
	private WorldMap.ShireView _shireView;

	public PointOfInterestElement(PointOfInterest poi, WorldMap.ShireView shire, bool isBlocked, APlayableMission mission, HeroUI.IUIExecutor uiExecutor, HeroUI.Presenter.IViewPresenter presenter, HeroUI.IUnityResourceInstantiator uiInstantiator, GameObject UI2DHolder) : base(shire)
	{
		_poi = poi;
		_uiExecutor = uiExecutor;
		_viewPresenter = presenter;
		_mission = mission;
		_isUnlocking = isBlocked;
		_uiInstantiator = uiInstantiator;
		_ui2DHolder = UI2DHolder;
		_shireView = shire;

    // Must run first, because the nameplate check below and GetIndicatorPath both call through
    // _strategy.
    BuildStrategy();

		if(_strategy.ShouldShowNameplate())
		{
			CreateNamePlate(shire);
      // _namePlateIndicator is non-null here because CreateNamePlate constructs it before it looks
      // for the attach point.
      _strategy.OnCreateNamePlateIndicatorWidget(_namePlateIndicator.GetWidet());
		}

	  // A blocked element gets no tap handler until Unblock or Update clears the block.
	  if (!_isUnlocking) {
	    shire.onTap += shireTap;
	  }
	}

  public override void Dispose()
  {
    DisposeCurrentStrategy();
	}

	public void Unblock()
	{
		_isUnlocking = false;
		// Removing before adding keeps exactly one subscription, so calling Unblock twice does not
		// run the strategy's OnTap twice per tap.
		_shireView.onTap -= shireTap;
		_shireView.onTap += shireTap;
	}

	public NamePlateIndicator GetNamePlate()
	{
		return _namePlateIndicator;
	}

  /// <summary>
  /// Replaces the mission and rebuilds the strategy; a nameplate created earlier is hidden when the
  /// new strategy no longer wants one.
  /// </summary>
  public void Update(APlayableMission mission, bool blocking)
  {
    _mission = mission;

    BuildStrategy();

		if(!_strategy.ShouldShowNameplate() && _namePlateIndicator != null)
		{
			_namePlateIndicator.Hide();
		}

		_isUnlocking = blocking;

		if(!_isUnlocking)
		{
			Unblock();
		}
		else
		{
			// While blocking, the tap handler is removed; removing a handler that was never added
			// changes nothing.
			_shireView.onTap -= shireTap;
		}
  }

  /// <summary>
  /// The old strategy is disposed first, so a type not listed in the switch leaves _strategy null.
  /// </summary>
  private void BuildStrategy()
  {
    DisposeCurrentStrategy();

    switch (_poi.Type)
    {
      case PointOfInterestType.Boss:
        _strategy = new BossStrategy(_poi, _uiExecutor, _viewPresenter, _mission );
        break;
      case PointOfInterestType.Default:
        _strategy = new DefaultStrategy(_poi, _uiExecutor, _mission, _viewPresenter);
        break;
      case PointOfInterestType.Harbour:
      // Harbour, PVSE, Merchant and SkyArch strategies also receive this element itself.
      _strategy = new HarbourStrategy(_uiExecutor, _viewPresenter, _poi, this);
        break;
      case PointOfInterestType.PVSE:
        _strategy = new PVSEStrategy(_uiExecutor, _viewPresenter, _poi, this);
        break;
      case PointOfInterestType.Merchant:
        _strategy = new MerchantStrategy(_uiExecutor, _viewPresenter, _poi, this);
        break;
      case PointOfInterestType.GateToPvP:
      _strategy = new GatePvPStrategy(_poi, _uiExecutor, _mission, _viewPresenter);
        break;
      case PointOfInterestType.SkyArch:
      _strategy = new ExpeditionsStrategy(_uiExecutor, _viewPresenter, _poi, this, _mission);
        break;
    }
  }

  private void DisposeCurrentStrategy()
  {
    if(_strategy != null)
    {
      _strategy.Dispose();
      _strategy = null;
    }
  }

  private void shireTap(string shireId)
  {
    _strategy.OnTap();
  }

	protected override string GetIndicatorPath()
	{
		return _strategy.IndicatorPath();
	}

	protected override GameObject ProcessIndicator(GameObject indicatorGo)
	{
    indicatorGo = _strategy.ProcessIndicator(indicatorGo);

    // The strategy may return null; otherwise the indicator's active flag picks the reachable or
    // dimmed material look.
    if (indicatorGo != null)
    {
      ChangeIndicatorReachability(indicatorGo.activeSelf);
    }

    return indicatorGo;
	}

	private void HandleOnNameplateTap()
	{
		// Outside the world map the nameplate tap just returns to it; on the map it raises the
		// shire's tap event as if the shire were tapped, reaching shireTap and any other
		// subscribers.
		if(_uiExecutor.CurrentState != HeroUI.State.WorldMap)
		{
			_uiExecutor.OpenWorldMap();
		}
		else if (_shireView != null && _shireView.onTap != null)
		{
			_shireView.onTap(_poi.ShireId);
		}
	}

	private void CreateNamePlate(WorldMap.ShireView shire)
	{
		// An existing nameplate object is reused, so repeated calls do not create a second one.
		if (_namePlateIndicator == null)
		{
			_namePlateIndicator = new NamePlateIndicator(_uiInstantiator, _ui2DHolder, _viewPresenter);
		}

		// The attach point is found by name in the scene: the shire id followed by _NamePos.
		var attachPoint = GameObject.Find(_poi.ShireId + "_NamePos");

		if (attachPoint != null)
		{
			// The localization key is POI_ plus the point's id plus _title; for example, id 7
			// gives POI_7_title.
			var poiTitle = LocalizationManager.GetLocalizedString(string.Format("POI_{0}_title", _poi.Id));

			_namePlateIndicator.Show(_poi, poiTitle, attachPoint.transform);
			_namePlateIndicator.OnTap = HandleOnNameplateTap;
		}
		else
		{
			// Without the locator the nameplate is not shown and no tap handler is set; only a
			// warning is logged.
			DebugLog.Warning("Couldn't find NamePos Locator for POI {0}, shireID: {1}", _poi.Id, _poi.ShireId);
		}
	}
}
