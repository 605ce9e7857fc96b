/*
 * Fills a battle briefing preview with unit counts, a numbered title, enemy portraits and a
 * difficulty rating. ShowPreview stores the battle that the MissionDifficulty override later
 * reads, so it must run before the difficulty is read. Enemy portraits are pooled in
 * enemyPortraits: missing ones are created, existing ones are reused, and extras are hidden.
 * Difficulty is the enemy score total divided by the player's strongest regiments, one per player
 * spawn point, then mapped to a skull rating.
 */
using System;
using System.Linq;
using HeroUI.Presenter;
using HeroUI.Presenter.Objects;
using HeroUI.Tooltips;
using UnityEngine;

namespace HeroUI.Widgets
{
  public class BattleMissionPreviewWidget : NormalBattleBriefingWidget, IMissionWidgetTooltip
  {
    const string BATTLE_TITLE = "BrigandIsland_Assault_BattleTitle";

    public Transform BriefingArrow;

    public UILabel UnlockLabel;

    public Color CompletedColor;
    public Color NotCompletedColor;

    /// <summary>
    /// Null until ShowPreview runs.
    /// </summary>
    private PVSEMetaDataBattle _battlePreview;

    public ScreenServices Services {
      get { return ScreenServices.Instance; }
    }

    /// <summary>
    /// Applied to every enemy portrait shown.
    /// </summary>
    RegimentDisplayOptions _options = new RegimentDisplayOptions() {
      DisableCollider = false,
      KeepImprovementHidden = true,
      ProgressBar = false,
    };

    public void MoveTooltip(Vector2 pos) {
      if ( BriefingArrow != null ) {
        BriefingArrow.position = pos;
        SetPanelWidth();
      }
    }

    /// <summary>
    /// Displays the enemy preview of the mission
    /// </summary>
    /// <param name="battlePreview">Battle preview.</param>
    public void ShowPreview(PVSEMetaDataBattle battlePreview, int index) {
      _battlePreview = battlePreview;

      int playerRegimentCount = GameFlowManager._RegimentsController.PlayerRegiments.Count;

      // With 4 player spawn points, 6 regiments and a max team of 3, the count is min(4,6)=4, then
      // clamped to 3.
      int playerunitCount = Mathf.Min(battlePreview.spawnPointSetData.playerSpawnPointCount, playerRegimentCount);
      int playerMaxTeamSize = GameFlowManager._GameConfig._MaxUnitsToBringByPlayer;
      if (playerunitCount > playerMaxTeamSize) {
        playerunitCount = playerMaxTeamSize;
      }

      // Enemies shown are limited by both the AI spawn points and the regiments listed.
      int count = Mathf.Min(battlePreview.spawnPointSetData.aiSpawnPointCount, battlePreview.regiments.Count);
      string unitsText = LocalizationManager.GetLocalizedStringWithFormat(
        "Battle_UnitAmountDisplay", playerunitCount, count);
      regimentInfoLabel.text = unitsText;

      // Battles are numbered from one: index 0 shows as battle 1.
      titleLabel.text = LocalizationManager.GetLocalizedStringWithFormat(
        BATTLE_TITLE,
        index + 1);

      UpdateEnemyPortraits(battlePreview);
    }

    public void ShowUnLockLabel(bool won, int prevIndex) {
      if ( UnlockLabel != null ) {
        if ( won ) {
          UnlockLabel.text = LocalizationManager.GetLocalizedString("BrigandIsland_Assault_WonBattle");
        } else {
          UnlockLabel.text = LocalizationManager.GetLocalizedStringWithFormat("BrigandIsland_Assault_UnlockBattle", prevIndex);
        }
        UnlockLabel.color = ( won ? CompletedColor : NotCompletedColor);
      }
    }

    protected override int MissionDifficulty {
      get {
        double missionScore = 0.0;
        for ( int i = 0; i < _battlePreview.regiments.Count; i++ ) {
          missionScore += _battlePreview.regiments[i].regimentScore;
        }

        //recommendedScore definition: For every spawnpoint take the strongest regiments as one.
        var playersRegimentsScores = Services.ViewPresenter.GetUnlockedPlayerRegiments().Select(p => p.RegimentScore).ToList();
        // Sorted ascending, so the strongest scores sit at the end of the list.
        playersRegimentsScores.Sort();
        int teamSize = Math.Min(playersRegimentsScores.Count, _battlePreview.spawnPointSetData.playerSpawnPointCount);
        double recommendedScore = 0;
        // Walks down from the last entry teamSize times. With scores [10,20,30,40] and 2 spawn
        // points, i takes 3 and 2, giving 70. An enemy total of 140 then gives a difficulty of
        // 2.0.
        for ( int i = playersRegimentsScores.Count-1; i > playersRegimentsScores.Count - 1 - teamSize; i-- ) {
          recommendedScore += playersRegimentsScores[i];
        }

        double missionDifficulty = 0.0;
        // With no unlocked regiments or no player spawn points, recommendedScore is 0 and
        // difficulty stays 0 instead of dividing by zero.
        if ( recommendedScore != 0.0 ) {
          missionDifficulty = missionScore / recommendedScore;
        }

        return Services.ViewPresenter.CalculateSkullRating(missionDifficulty);
      }
    }

    private void UpdateEnemyPortraits(PVSEMetaDataBattle missionPreview) {
      // create missing portraits
      int unitCount = enemyPortraits.Count;
      for ( int i = 0; i < missionPreview.regiments.Count; i++ ) {
        PVSEMissionRegiment regiment = missionPreview.regiments[i];
        RegimentPreviewPortraitWidget portraitWidget = null;
        // Only new portraits get the background, flipping and selected sprite setup. Reused ones
        // keep theirs and are just reactivated.
        if ( i >= unitCount ) {
          portraitWidget = Services.UiFactory.GetInstance<RegimentPreviewPortraitWidget>(portraitTable.transform, Vector3.zero) as RegimentPreviewPortraitWidget;
          portraitWidget.SetBackgroundSprite(
            NamingConventions.Assets.UnitPortraitInactiveBackgroundSpriteName(1), null);
          portraitWidget.SetPortraitFlipping(UIBasicSprite.Flip.Horizontally);

          portraitWidget.SetSelectedBackgroundSprite(
            NamingConventions.Assets.UnitPortraitActiveBackgroundSpriteName(1));
        } else {
          portraitWidget = enemyPortraits.ElementAt(i) as RegimentPreviewPortraitWidget;
          enemyPortraits.ElementAt(i).gameObject.SetActive(true);
        }

        portraitWidget.Show(regiment, _options);

        // Appended in regiment order, so ElementAt(i) matches regiment i on the next call.
        if ( i >= unitCount ) {
          enemyPortraits.Add(portraitWidget);
        }

        var t = portraitWidget.gameObject.GetComponent<UIButton>();
        // Cleared first, so a reused portrait does not keep tooltip handlers from an earlier
        // battle.
        t.onClick.Clear();
        BattleBriefingRegimentPreviewPresenter presenter =
                  new BattleBriefingRegimentPreviewPresenter(regiment, portraitWidget.StatelessRegiment);
        // The lambda captures this iteration's presenter and portrait.
        t.onClick.Add(new EventDelegate(() => {
          Services.TooltipManager.CreateTooltipIfNecessary(presenter, portraitWidget.transform.position);
        }));
      }

      // hide unnecessary portraits - will have to be enabled everytime because search origin is bottom right.
      for ( int i = missionPreview.regiments.Count; i < enemyPortraits.Count; i++ ) {
        enemyPortraits.ElementAt(i).gameObject.SetActive(false);
      }

      // Boss battles hide the difficulty; this is set before UpdateDifficultyIndicators reads it.
      showDifficulty = !missionPreview.IsBossBattle();
      portraitTable.Reposition();
      SetPanelWidth();
      UpdateDifficultyIndicators();
    }

    public override UIRect.AnchorUpdate AnchorUpdateStrategy { get; set; }
  }
}
