/*
 * Tooltip form of the battle briefing. UpdateTitle numbers it from the index given to
 * SetBattleIndex, so index 0 shows as 1. MoveTooltip places the arrow and refits the panel, and
 * anchors refresh on every update.
 */
using HeroUI.Presenter;
using HeroUI.Presenter.Objects;
using UnityEngine;

namespace HeroUI.Widgets
{
  public class BattleMissionTooltipWidget : NormalBattleBriefingWidget, IMissionWidgetTooltip
  {
    const string BATTLE_TITLE = "BrigandIsland_Assault_BattleTitle";

    public Transform BriefingArrow;

    private int _battleIndex = 0;

    public void SetBattleIndex(int index) {
      _battleIndex = index;
    }

    public void MoveTooltip(Vector2 pos) {
      if ( BriefingArrow != null ) {
        BriefingArrow.position = pos;
        SetPanelWidth();
      }
    }

    protected override void UpdateTitle() {
      titleLabel.text = LocalizationManager.GetLocalizedStringWithFormat(
        BATTLE_TITLE,
        _battleIndex + 1);
    }

    public override UIRect.AnchorUpdate AnchorUpdateStrategy { get { return UIRect.AnchorUpdate.OnUpdate; } }
  }
}
