/*
 * Map name plate for a point of interest, with five looks: neutral, boss, brigand island, merchant
 * and expedition. The widget holds serialized references for each look plus one container object
 * per look. Each Show extension calls HideAllSubstates, enables its own container and fills labels
 * and sprites from the point of interest id. The _Update extensions refresh only the timer,
 * animation or progress parts of a look and leave the rest as a Show call set it. Taps and
 * destruction are forwarded to callbacks that the owner assigns.
 */
namespace HeroUI.Widgets {
	using HeroUI.Presenter.Objects;
	using UnityEngine;
	using AssetConvention = NamingConventions.Assets;
	using LocalizationConvention = NamingConventions.Localization;

	public class NamePlateIndicatorWidget : HeroUIWidget {
		/// <summary>
		/// Invoked by HandleOnTap; if left null, taps do nothing.
		/// </summary>
		public System.Action OnTap { get; set; }
		/// <summary>
		/// Invoked from OnDestroy and cleared right after.
		/// </summary>
		public System.Action OnDestroyWidget { get; set; }

		public UIObjectFollower _objectFollower;
		public BoxCollider ButtonCollider;

		[Header("Neutral")]
		public GameObject IsNeutral;
		public UILabel NeutralLabel;
		public UISprite NeutralDecoration;
		public GameObject ChestWidget;
		public Animation ChestDecoration;

		[Header("Boss")]
		public GameObject IsBoss;
		public GameObject BossDecorationContainer;
		public UISprite BossPortrait;
		public UISprite BossPortraitGrey;
		public UILabel EnemyLabel;
		public UIProgressBar BossProgressBar;
		public GameObject BossNamePlate;
		public GameObject BossInProgressContainer;

		[Header("Brigand Island")]
		public GameObject IsBrigand;
		public UILabel BrigandLabel;
		public GameObject BrigandDecorationContainer;
		public TimerWidget BrigandTimer;
		public GameObject BrigandNamePlate;
		public UILabel TimeRemainingLabel;
		public UISprite ShiningSkull;

		[Header("Merchant")]
		public GameObject IsMerchant;
		public UILabel MerchantLabel;

		[Header("Expedition")]
		public GameObject IsExpedition;
		public UILabel ExpeditionsLabel;
		public TimerWidget ExpeditionTimer;
		public GameObject ExpeditionPortalActive;
		public GameObject ExpeditionPortalIdle;

		/// <summary>
		/// Captured in Awake from the prefab layout, before any Show call moves the container;
		/// ShowBoss restores this position whenever the boss name plate is visible.
		/// </summary>
		public Vector3 BossDecorationInitialLocalPosition { get; private set; }
		public Vector3 BrigandDecorationInitialLocalPosition { get; private set; }

		protected void Awake() {
			BossDecorationInitialLocalPosition = BossDecorationContainer.transform.localPosition;
			BrigandDecorationInitialLocalPosition = BrigandDecorationContainer.transform.localPosition;
		}

		/// <summary>
		/// Turns off all five state containers; every Show method calls this first, so no part of a
		/// previously shown look stays visible.
		/// </summary>
		public void HideAllSubstates() {
			IsBoss.SetActive(false);
			IsNeutral.SetActive(false);
			IsBrigand.SetActive(false);
			IsExpedition.SetActive(false);
			IsMerchant.SetActive(false);
		}

		public void HandleOnTap() {
			if (OnTap != null) {
				OnTap();
			}
		}

		public void FollowObject(Transform target) {
			// Follows the target with no world or pixel offset and no height adjustment.
			_objectFollower.Init(target, offset: Vec3.zero, offsetInPixel: Vec2.zero, needsHeightAdjustment: false);
		}

		protected void OnDestroy() {
			if (OnDestroyWidget != null) {
				OnDestroyWidget();
			}

			// Cleared after invoking, so this destroyed component no longer references the handler
			// or anything it captured.
			OnDestroyWidget = null;
		}
	}

	public static class BrigandIslandNamePlateIndicatorExtensions {
		/// <summary>
		/// Sets the title only; the timer and skull are driven separately by
		/// ShowBrigandIsland_UpdateUnlock.
		/// </summary>
		public static void ShowBrigandIsland(this NamePlateIndicatorWidget widget, PointOfInterest poi) {
			widget.HideAllSubstates();
			widget.IsBrigand.SetActive(true);
			widget.BrigandDecorationContainer.SetActive(true);
			widget.BrigandLabel.text = LocalizationManager.GetLocalizedString(LocalizationConvention.PointOfInterestTitle(poi.Id));
		}

		public static void ShowBrigandIsland_UpdateUnlock(this NamePlateIndicatorWidget widget, HeroUI.Presenter.Objects.IPVSEPresenter pvse) {
			// The timer is shown only while the feature is unlocked and StateTimer is positive;
			// for example, unlocked with StateTimer 0 hides the timer and leaves
			// TimeRemainingLabel unchanged.
			bool isBrigandIslandActive = pvse.IsFeatureUnlocked && pvse.StateTimer > 0;
			widget.BrigandTimer.gameObject.SetActive(isBrigandIslandActive);
			if (isBrigandIslandActive) {
				// The lambda reads StateTimer each time it is invoked, rather than capturing its
				// value now.
				widget.BrigandTimer.StartTimer(() => pvse.StateTimer);
				widget.TimeRemainingLabel.text = LocalizationManager.GetLocalizedString(LocalizationConvention.BrigandIslandTimerName(pvse.AccessState));
			}

			// Skull visibility depends only on IsVisualActive, independent of the timer condition
			// above.
			widget.ShiningSkull.gameObject.SetActive(pvse.IsVisualActive);
		}
	}

	public static class MerchantNamePlateIndicatorExtensions {
		/// <summary>
		/// The merchant look has only a title label.
		/// </summary>
		public static void ShowMerchant(this NamePlateIndicatorWidget widget, PointOfInterest poi) {
			widget.HideAllSubstates();
			widget.IsMerchant.SetActive(true);
			widget.MerchantLabel.text = LocalizationManager.GetLocalizedString(LocalizationConvention.PointOfInterestTitle(poi.Id));
		}
	}

	public static class NeutralNamePlateIndicatorExtensions {
		public static void ShowNeutral(this NamePlateIndicatorWidget widget, PointOfInterest poi) {
			widget.HideAllSubstates();
			widget.IsNeutral.SetActive(true);
			widget.NeutralLabel.text = LocalizationManager.GetLocalizedString(LocalizationConvention.PointOfInterestTitle(poi.Id));

			string spriteName = AssetConvention.PointOfInterestDecorationSpriteName(poi.Id);
			// The PvP gate sprite name hides the decoration instead of showing it; any other name
			// is assigned and the sprite is resized to its native pixel size.
			if (spriteName == "map_indicator_GateToPvP") {
				widget.NeutralDecoration.gameObject.SetActive(false);
			} else {
				widget.NeutralDecoration.gameObject.SetActive(true);
				widget.NeutralDecoration.spriteName = spriteName;
				widget.NeutralDecoration.MakePixelPerfect();
			}

			// The chest appears only for the point of interest with id Dewport; its animation is
			// chosen by ShowNeutral_UpdateChestState.
			widget.ChestWidget.SetActive(poi.Id == "Dewport");
		}

		/// <summary>
		/// Plays the jump clip when isEnabled is true and the idle clip otherwise.
		/// </summary>
		public static void ShowNeutral_UpdateChestState(this NamePlateIndicatorWidget widget, bool isEnabled) {
			if (isEnabled) {
				AnimationExtensions.Play(widget.ChestDecoration, "Map_NamePlateChest_Jump", true);
			} else {
				AnimationExtensions.Play(widget.ChestDecoration, "Map_NamePlateChest_Idle", true);
			}
		}
	}

	public static class BossNamePlateIndicatorExtensions {
		public static void ShowBoss(this NamePlateIndicatorWidget widget, PointOfInterest poi, IBossPresenter bossPresenter) {
			widget.HideAllSubstates();

			string spriteName = NamingConventions.Assets.PointOfInterestDecorationSpriteName(poi.Id);
			string spriteNameGrey = NamingConventions.Assets.PointOfInterestDecorationSpriteNameGrey(poi.Id);

			// A LastVictory of 0 shows the full name plate and label. Otherwise, a boss that is
			// also inactive counts as respawning and gets the recovery bar. A boss with a nonzero
			// LastVictory that is active gets neither.
			bool showBossNamePlate = bossPresenter.LastVictory == 0;
			bool hasBossRespawned = !bossPresenter.IsActive && !showBossNamePlate;

			// Wide collider for the full plate; ShowBoss_UpdateTimer narrows it to 140 when the
			// recovery bar is shown.
			widget.ButtonCollider.size = new Vector3(375.0f, 100.0f, 0.0f);
			widget.IsBoss.SetActive(true);
			widget.EnemyLabel.text = LocalizationManager.GetLocalizedString(LocalizationConvention.PointOfInterestTitle(poi.Id));
			widget.BossPortrait.spriteName = spriteName;
			widget.BossPortraitGrey.spriteName = spriteNameGrey;
			widget.BossPortraitGrey.MakePixelPerfect();
			widget.BossPortrait.MakePixelPerfect();
			// Always set from the Awake value or the local origin, never from the current
			// position, so repeated calls don't accumulate offsets.
			widget.BossDecorationContainer.transform.localPosition = showBossNamePlate ? widget.BossDecorationInitialLocalPosition : Vector3.zero;
			widget.BossNamePlate.SetActive(showBossNamePlate);
			widget.EnemyLabel.gameObject.SetActive(showBossNamePlate);
			widget.BossInProgressContainer.SetActive(hasBossRespawned);

			if (hasBossRespawned) {
				widget.ShowBoss_UpdateTimer(bossPresenter);
			}
		}

		public static void ShowBoss_UpdateTimer(this NamePlateIndicatorWidget widget, IBossPresenter bossPresenter) {
			// The progress is inverted so the bar shrinks as recovery grows; for example, a
			// progress of 0.25 gives a bar value of 0.75.
			float invertedProgress = 1 - bossPresenter.RecoveryProgress(HeroTime.UtcNowUnix);

			// Setting the narrow collider on each update keeps it narrow even if it was widened in
			// between.
			widget.ButtonCollider.size = new Vector3(140.0f, 100.0f, 0.0f);
			widget.BossProgressBar.value = invertedProgress;
		}
	}

	public static class ExpeditionNamePlateIndicatorExtensions {
		public static void ShowExpedition(this NamePlateIndicatorWidget widget, PointOfInterest poi) {
			widget.HideAllSubstates();
			widget.IsExpedition.SetActive(true);
			widget.ExpeditionsLabel.text = LocalizationManager.GetLocalizedString(LocalizationConvention.PointOfInterestTitle(poi.Id));
		}

		public static void ShowExpedition_UpdateState(this NamePlateIndicatorWidget widget, IExpeditionDataPresenter exp) {
			// Running shows the active portal and a live countdown. Claimable hides both portals
			// and shows the timer stopped with the claim text. Any other state leaves only the
			// idle portal.
			bool isActive = exp.State == ExpeditionState.Running;

			// Baseline state: expedition on, neutral off, timer and active portal hidden, idle
			// portal shown; the branches below only override this.
			widget.IsExpedition.SetActive(true);
			widget.IsNeutral.SetActive(false);
			widget.ExpeditionTimer.gameObject.SetActive(false);
			widget.ExpeditionPortalActive.SetActive(false);
			widget.ExpeditionPortalIdle.SetActive(true);

			if (isActive) {
				widget.ExpeditionPortalActive.SetActive(true);
				widget.ExpeditionPortalIdle.SetActive(false);
				widget.ExpeditionTimer.gameObject.SetActive(true);
				// Remaining seconds are computed from the current Unix time each time the timer
				// invokes the lambda.
				widget.ExpeditionTimer.StartTimer(() => exp.RemainingSeconds(HeroTime.UtcNowUnix));
			}

			if (exp.State == ExpeditionState.Claimable) {
				widget.ExpeditionPortalActive.SetActive(false);
				widget.ExpeditionPortalIdle.SetActive(false);
				widget.ExpeditionTimer.gameObject.SetActive(true);
				widget.ExpeditionTimer.StopTimer();
				widget.ExpeditionTimer.TimerLabel.text = LocalizationManager.GetLocalizedString(LocalizationConvention.Expedition_Timer_Name_Claim);
			}
		}
	}

}
