/*
 * Briefing for a boss mission. Show runs the base briefing, looks up the boss by mission id, swaps
 * in character and illustration prefabs loaded by the boss's sprite name, then shows either the
 * battle state or a countdown. The countdown schedules a one-second recurring timer under a fixed
 * key; when the time runs out it switches to the battle state and unschedules itself. Closing also
 * unschedules the timer. Both states title the briefing with the next battle number, BeatenAmount
 * + 1.
 */
using HeroUI.Presenter;
using HeroUI.Presenter.Objects;
using UnityEngine;

namespace HeroUI.Widgets
{
  public class BossBattleBriefingWidget : NormalBattleBriefingWidget
  {
    private const string BATTLE_TITLE = "BrigandIsland_Assault_BattleTitle";

    public GameObject BattleInactiveContainer;
    public GameObject BattleActiveContainer;
    public GameObject BattleNotReachable;

    public UILabel RemainingTimeLabel;

    public UILabel BeatenLabel;
    public UIProgressBar BeatenProgress;
    public UIButton backButton;

    public UILabel BossLabel;
    public GameObject BossCharacter;
    public GameObject CharacterAnchor;
    public GameObject BossIllustration;
    public GameObject IllustrationAnchor;

    private IBossPresenter _bossPresenter;

    public override void Show(IMissionPresenter mission, bool showDifficulty) {
      base.Show(mission, showDifficulty);
      // Must be set before UpdateCharacter and UpdateBackgroundIllustration, which read its
      // SpriteName.
      _bossPresenter = viewPresenter.GetBossForShire(mission.Id);
      if ( BossLabel != null ) {
        BossLabel.text = mission.LocalizedTitle;
      }

      UpdateCharacter();
      UpdateBackgroundIllustration();

      if ( _bossPresenter.IsActive ) {
        ShowBattle();
      } else {
        ShowRemaining();
      }
    }

    public void UpdateCharacter() {
      // Dispose Previous dynamic character, if any
      if ( BossCharacter != null ) {
        Destroy(BossCharacter);
        BossCharacter = null;
      }

      // Prefab path is the BOSSES prefix plus the boss's sprite name.
      BossCharacter = Instantiate(ResourcesManager.Instance.Load(LoadingConstants.BOSSES + _bossPresenter.SpriteName)) as GameObject;
      ReparentCharacterIntoAnchor(BossCharacter.transform);
      BossCharacter.SetActive(true);
    }

    public void ReparentCharacterIntoAnchor(Transform widget) {
      // Local position and scale are reset after reparenting, so the object sits exactly on the
      // anchor at unit scale.
      widget.transform.SetParent(CharacterAnchor.transform);
      widget.localPosition = Vector3.zero;
      widget.localScale = Vector3.one;
    }

    public void UpdateBackgroundIllustration() {
      // Dispose Previous dynamic illustration, if any
      if ( BossIllustration != null ) {
        Destroy(BossIllustration);
        BossIllustration = null;
      }

      BossIllustration = Instantiate(ResourcesManager.Instance.Load(LoadingConstants.BOSSES_ILLUSTRATION + _bossPresenter.SpriteName)) as GameObject;
      ReparentIllustrationIntoAnchor(BossIllustration.transform);
      BossIllustration.SetActive(true);
    }

    public void ReparentIllustrationIntoAnchor(Transform widget) {
      widget.transform.SetParent(IllustrationAnchor.transform);
      widget.localPosition = Vector3.zero;
      widget.localScale = Vector3.one;
    }

    private void ShowBattle() {
      SwitchState(true);
      titleLabel.text = LocalizationManager.GetLocalizedStringWithFormat(
        BATTLE_TITLE,
        _bossPresenter.BeatenAmount + 1);
      SetPanelWidth();
    }

    private void ShowRemaining() {
      SwitchState(false);
      titleLabel.text = LocalizationManager.GetLocalizedStringWithFormat(
        BATTLE_TITLE,
        _bossPresenter.BeatenAmount + 1);
      SetPanelWidth();
      ShowBeatenProgress();
      OnUpdateMerchantTime();
      ScheduleUpdate();
    }

    /// <summary>
    /// The active state shows the battle container and start button; the inactive state shows the
    /// waiting container and back button. An unreachable mission hides both buttons in either
    /// state.
    /// </summary>
    private void SwitchState(bool isActive) {
      BattleInactiveContainer.SetActive(!isActive);
      BattleActiveContainer.SetActive(isActive);
      startBattleButton.gameObject.SetActive(isActive);
      backButton.gameObject.SetActive(!isActive);

      BattleNotReachable.SetActive(!Mission.IsReachable);
      if ( !Mission.IsReachable ) {
        startBattleButton.gameObject.SetActive(false);
        backButton.gameObject.SetActive(false);
      }
    }

    private void ShowBeatenProgress() {
      // 2 of 5 beaten gives 0.4. With 0 of 0, 0f/0 is NaN, which the next lines replace with 0.
      float progress = (float)_bossPresenter.BeatenAmount / _bossPresenter.BattlesAmount;
      BeatenLabel.text = string.Format(
        LocalizationManager.GetLocalizedString("WorldMap_BattleBriefing_Boss_Progress"),
        _bossPresenter.BeatenAmount, _bossPresenter.BattlesAmount);
      BeatenProgress.value = !float.IsNaN(progress) ? progress : 0f;
    }

    private void OnUpdateMerchantTime() {
      var remainingTime = _bossPresenter.RemainingSeconds(HeroTime.UtcNowUnixFractionalSeconds);
      RemainingTimeLabel.text = StringUtils.TransformSecondsIntoTimeString(remainingTime);

      // Also runs once directly from ShowRemaining, so an already expired wait switches straight
      // to the battle state.
      if ( remainingTime <= 0 ) {
        ShowBattle();
        UnscheduleUpdate();
      }
    }

    public void OnCloseClicked() {
      // The timer is stopped before the state closes, so its callback does not fire after closing.
      UnscheduleUpdate();
      uiExecutor.CloseState();
    }

    private void ScheduleUpdate() {
      // Removes any event under the same key before adding a new one.
      UnscheduleUpdate();
      timerController.ScheduleRecurringEvent(1f, OnUpdateMerchantTime, "bossbattlebriefing.remaining_time");
    }

    private void UnscheduleUpdate() {
      timerController.UnScheduleEvent("bossbattlebriefing.remaining_time");
    }

    public override void Dispose() {
      base.Dispose();
    }
  }
}
