/*
 * Binds one mission to a world-map shire view. When the base class builds the shire's indicator,
 * ProcessIndicator fills the battle indicator with the presenter's mission data. A tap on the
 * shire then opens the mission briefing, or falls back to the world map. The constructor
 * subscribes to the shire view's tap event, so the element reacts to taps for as long as that view
 * holds the handler.
 */
using System;
using UnityEngine;

public class MissionElement : WorldMapElement
{
  private APlayableMission _mission;
  private HeroUI.IUIExecutor _uiExecutor;
  private HeroUI.Presenter.IViewPresenter _viewPresenter;
  private String _indicatorId;
  private String _faceId;

  public MissionElement(APlayableMission mission, WorldMap.ShireView shireView, String indicatorId, String faceId, HeroUI.IUIExecutor uiExecutor, HeroUI.Presenter.IViewPresenter presenter) : base(shireView)
  {
    _mission = mission;
    _uiExecutor = uiExecutor;
    _viewPresenter = presenter;
    _indicatorId = indicatorId;
    _faceId = faceId;
    shireView.onTap += HandleOnShireClicked;
  }

  protected override string GetIndicatorPath()
  {
    return _indicatorId;
  }

  protected override GameObject ProcessIndicator(GameObject indicatorGo)
  {
    BattleIndicator battleIndicator = indicatorGo.GetComponent<BattleIndicator>();

    // Unreachable shires keep their indicator object but hidden, so it is still named and filled
    // below.
    indicatorGo.SetActive(_shire.shire._Reachable);

    HeroUI.Presenter.Objects.IMissionPresenter mission = _viewPresenter.GetMission(_shire.shire._Id);
    indicatorGo.name = mission.Id;

    // A null or empty face id keeps the indicator's default face.
    if (!String.IsNullOrEmpty(_faceId))
    {
      battleIndicator.ChangeFace(_faceId);
    }
    // Passes whether the difficulty-indicator feature is unlocked, along with the mission
    // presenter.
    battleIndicator.ShowMission(mission, _viewPresenter.IsFeatureUnlocked(FeatureType.DifficultyIndicators));

    return indicatorGo;
  }

  /// <summary>
  /// The shire id comes from the tap event and is used for the boss check, while the reachability
  /// gate and the briefing below use the mission this element was built with.
  /// </summary>
  private void HandleOnShireClicked(string shireId)
  {
    var mission = _viewPresenter.GetMission(shireId);

    // Determine if the boss mission is party progressed
    var isPartyProgressedBossMission = false;
    // A boss mission counts as party progressed once its boss has been beaten at least once
    // (BeatenAmount 1 or more), which lets the tap through even when the shire is not reachable.
    if (mission != null && mission.MissionType == HeroUI.Presenter.Objects.MissionType.Boss) {
      var bossMission = _viewPresenter.GetBossForShire(shireId);
        if (bossMission != null)
        {
          isPartyProgressedBossMission = bossMission.BeatenAmount > 0;
        }
      }

    // Mission is unlocked or party progressed
    if (_mission._Shire._Reachable || isPartyProgressedBossMission)
    {
      // The tutorial is told about the selection before any screen changes.
      GameFlowManager._TutorialController.HandleTutorialGameAction(Tutorial.TutorialGameAction.BattleIconSelected, _mission._MissionId);
      var presenter = _viewPresenter.GetMission(_mission._ShireId);
      if(presenter != null) {
          _uiExecutor.OpenMissonBriefing(presenter);
          Hero.Tracking.OnrampFunnel.TrackTapShire(_mission._ShireId);
      } else {
          // With no presenter for the mission's shire, the world map is opened instead of the
          // briefing.
          _uiExecutor.OpenWorldMap();
      }
    }else{
      _uiExecutor.OpenWorldMap();
    }
  }

}
