/*
 * Fills the battle briefing panel from a mission presenter: difficulty skulls, title, description,
 * battle type icon, replace controls and countdown, reward previews and enemy portraits, then pans
 * the world map to the mission's shire. Init must run before Show, since Show uses the factory and
 * tooltip managers that Init creates; subclasses override Show and extend it after calling the
 * base. Layout is done in two passes: tables and grids are repositioned at once, and a coroutine
 * repeats the difficulty table layout and re-anchors the star and bonus frames one frame later.
 * Widgets made for a mission are kept in lists, disposed when rebuilt and on Dispose.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using HeroLinq;
using HeroUI.Presenter;
using HeroUI.Presenter.Objects;
using HeroUI.Tooltips;
using Tutorial;
using Hero.Tracking;
using UnityEngine;

namespace HeroUI.Widgets
{
	public class NormalBattleBriefingWidget : HeroUIWidget, IWidgetClickObserver<RegimentPortraitWidget>, IBattleBriefingWidget
	{
		public UISprite[] difficultyIndicators;

		public GameObject replaceMissionContainer;
		public GameObject UnReplaceableMissionContainer;
		public NetworkOperationUIButton startBattleButton;
		public NetworkOperationUIButton replaceMissionButton;
		public UILabel titleLabel;
		public UILabel regimentInfoLabel;
		public ButtonWithCostWidget ReplaceWithCostButton;
		public GameObject ReplaceWithNoCostButton;
		public UILabel replaceTimeLabel;
		public UITable difficultyTable;
		public UISprite battleTypeSprite;
		public UIGrid portraitTable;

		public global::UIWidget rewardStars;
		public global::UIWidget rewardBonus;
		public UITable rewardsTable;
		public UIGrid starRewardGrid;
		public UIGrid extraRewardGrid;
		public UIGrid crushingRewardGrid;
		public UILabel crushingRewardLabel;
		public GameObject factionTooltipAnchor;
		public UISprite panelSprite;

		public Action<IMissionPresenter> OnStartBattleClicked;
		public Action<IMissionPresenter> OnReplaceTargetClicked;

		protected IUnityResourceInstantiator uiFactory;
		protected IUIExecutor uiExecutor;
		protected IViewPresenter viewPresenter;
		protected IActionPresenter ac;
		protected TooltipPool tooltipPool;
		protected ITooltipManager tooltipManager;
		protected ITooltipManager bonusRewardTooltipManager;
		protected TimerController timerController;
		private INetworkStatusPresenter _networkStatus;
		/// <summary>
		/// Holds previews of every category in the order added, stars first, which
		/// CenterStarsOnRewards relies on.
		/// </summary>
		private List<RewardPreviewWidget> displayedRewards = new List<RewardPreviewWidget> ();
		protected List<RegimentPortraitWidget> enemyPortraits = new List<RegimentPortraitWidget>();

		protected bool showDifficulty = false;

		public IMissionPresenter Mission {
			get;
			protected set;
		}
			
		public virtual void Init (IViewPresenter viewPresenter, IUnityResourceInstantiator uiFactory, IUIExecutor uiExecutor, TimerController timerController, INetworkStatusPresenter networkStatus)
		{
			this.uiFactory = uiFactory;
			this.viewPresenter = viewPresenter;
			this.uiExecutor = uiExecutor;
			this.timerController = timerController;

			// One pool feeds both tooltip managers, and subclasses may build more managers on it.
			tooltipPool = new TooltipPool (uiFactory);
			tooltipManager = new BattleBriefingTooltipManager (uiFactory, tooltipPool);
			bonusRewardTooltipManager = new BattleBriefingBonusRewardsTooltipManager (uiFactory, tooltipPool);
			_networkStatus = networkStatus;
		}

		public virtual void Show (IMissionPresenter mission, bool showDifficulty)
		{
			Mission = mission;
			this.showDifficulty = showDifficulty;
			// Starts the one-frame-late layout coroutine, which reads displayedRewards; that list
			// is filled by UpdateRewardPreviews later in this same call, before the coroutine
			// resumes.
			UpdateDifficultyIndicators ();

			UpdateTitle ();
			UpdateDescription ();
			UpdateBattleTypeSprite ();
			UpdateReplaceButtonVisibility ();
			UpdateReplaceCost ();
			UpdateReplacementTime ();

			UpdateRewardPreviews ();
			UpdateEnemyPortraits ();

			PanToShire (mission);

			// Subscribes both buttons to the network status presenter; Dispose unsubscribes them.
			startBattleButton.ListenOnNetworkStatus (_networkStatus);
			replaceMissionButton.ListenOnNetworkStatus (_networkStatus);
		}

		IEnumerator updateStarsAfterAFrameBecauseNGUISucks ()
		{
			yield return null;

			// The widget or table may have been destroyed during the frame waited, so both are
			// checked before use.
			if (this != null && difficultyTable != null) {
				difficultyTable.Reposition ();
				CenterStarsOnRewards ();
				CenterBonusOnRewards ();
			}
		}


		/// <summary>
		/// Called every frame by Unity, so the countdown label stays current.
		/// </summary>
		public void Update ()
		{
			UpdateReplacementTime ();
		}

		private void UpdateReplacementTime ()
		{
			if (Mission != null && Mission.IsReplaceable) {
				// Seconds left until replacement: available at 1000 with now 940 gives 60, and the
				// label shows it; at 0 or below the label is hidden.
				int timeInSeconds = Mission.ReplacementAvailableAt - HeroTime.UtcNowUnix;
				var showReplacementTime = timeInSeconds > 0;

				if (showReplacementTime) {
					string timeString = StringUtils.TransformSecondsIntoTimeString (timeInSeconds);
					replaceTimeLabel.enabled = true;
					replaceTimeLabel.text = LocalizationManager.GetLocalizedStringWithFormat ("WorldMap_BattleBriefing_ReplacementTimeLeft", timeString);
				} else {
					replaceTimeLabel.enabled = false;
				}
			}
		}

		public void PanToShire (IMissionPresenter mission)
		{
			// Focuses the world map camera on the shire with the mission's id, keeping the current
			// zoom.
			float zoom = CameraUtils.ZoomPosition ();
			Vector2 position = new Vector2 (0.525f, 0.425f);

			var loader = GameFlowManager._GameLoader as WorldMapLoader;
			loader._WorldMapController.FocusShire (mission.Id, zoom, position, true, 0.25f);
		}

		void Follow (IMissionPresenter mission)
		{
			var follower = this.gameObject.GetComponent<UIObjectFollower> ();

			if (follower == null) {
				follower = this.gameObject.AddComponent<UIObjectFollower> ();
			}

			var target = UnityEngine.GameObject.Find (mission.Id + "_Collision");

			follower.Init (target.transform, UnityEngine.Vector3.zero, Vec2.zero, false);
		}

		private void UpdateEnemyPortraits ()
		{
			DisposeEnemyPortraits ();
			RegimentDisplayOptions opts = new RegimentDisplayOptions ();
			opts.DisableCollider = false;
			opts.KeepImprovementHidden = true;
			opts.ProgressBar = false;

			// Each portrait reports clicks back to HandleOnClicked on this widget.
			foreach (var regiment in Mission.EnemyArmy) {
				var portrait = uiFactory.GetInstance<RegimentPortraitWidget>(portraitTable.transform, UnityEngine.Vector3.zero);
				portrait.Show (regiment, opts, false);
				portrait.SetPortraitFlipping(UIBasicSprite.Flip.Horizontally);
				portrait.SetBackgroundSprite(global::NamingConventions.Assets.UnitPortraitInactiveBackgroundSpriteName(1), null);
				portrait.SetSelectedBackgroundSprite(global::NamingConventions.Assets.UnitPortraitActiveBackgroundSpriteName(1));
				portrait.RegisterClickObserver (this);
				enemyPortraits.Add (portrait);
			}
			SetPanelWidth();
			portraitTable.Reposition ();
		}

		protected void SetPanelWidth ()
		{
			// Stretches the panel sprite from the first portrait to the last active one, with 80
			// units of margin on each side; if none are active, the right anchor falls back to the
			// first portrait.
			if (enemyPortraits != null && enemyPortraits.Count > 0) {
				this.panelSprite.leftAnchor.target = enemyPortraits.First().transform;
				RegimentPortraitWidget last = enemyPortraits[0];
				foreach (var portraitWidget in enemyPortraits) {
					if (portraitWidget.gameObject.activeSelf) {
						last = portraitWidget;
					}
				}
				this.panelSprite.rightAnchor.target = last.gameObject.transform;
				this.panelSprite.leftAnchor.absolute = -80;
				this.panelSprite.rightAnchor.absolute = 80;
				this.panelSprite.ResetAndUpdateAnchors();
				// The anchor update mode comes from AnchorUpdateStrategy, which subclasses can
				// override; here it updates on enable.
				this.panelSprite.updateAnchors = AnchorUpdateStrategy;
			}
		}

		public virtual UIRect.AnchorUpdate AnchorUpdateStrategy {
			set { }
			get {
				return UIRect.AnchorUpdate.OnEnable;
			}
		}
	
		protected void DisposeEnemyPortraits ()
		{
			foreach (var item in enemyPortraits) {
				item.Dispose ();
			}
			enemyPortraits.Clear ();
		}

		protected virtual void UpdateTitle ()
		{
			titleLabel.text = Mission.LocalizedTitle;
		}

		protected virtual void UpdateDescription ()
		{
			regimentInfoLabel.text = Mission.LocalizedDescription;
		}

		protected virtual int MissionDifficulty {
			get {
				return Mission.Difficulty;
			}
		}

		protected void UpdateDifficultyIndicators ()
		{
			int i;
			for (i = 0; i < difficultyIndicators.Length; ++i) {
				difficultyIndicators [i].gameObject.SetActive (false);
				difficultyIndicators [i].spriteName = "map_skull_difficulty";
			}

			// Skulls shown equal the difficulty, capped at the number of indicators, and all use
			// the hard sprite only when the difficulty equals that number. With 5 indicators,
			// difficulty 3 shows three normal skulls, 5 shows five hard ones, and 7 shows five
			// normal ones.
			int difficulty = MissionDifficulty;
			// Hidden difficulty is treated as 0, leaving every skull inactive.
			if (!showDifficulty) {
				difficulty = 0;
			}

			for (i = 0; i < difficulty; i++) {
				if (i >= difficultyIndicators.Length) {
					break;
				}
				if (difficulty == difficultyIndicators.Length) {
					difficultyIndicators [i].spriteName = "map_skull_difficulty_hard";
				}
				difficultyIndicators [i].gameObject.SetActive (true);
			}
			difficultyTable.Reposition ();
			// StartCoroutine needs an active object, so the delayed layout pass is skipped while
			// the briefing is inactive.
			if (gameObject.activeInHierarchy) {
				StartCoroutine (updateStarsAfterAFrameBecauseNGUISucks ());
			}
		}

		private void UpdateBattleTypeSprite ()
		{
			battleTypeSprite.spriteName = Mission.BattleTypeIconName;
		}

		private void UpdateReplaceCost ()
		{
			if (Mission.IsReplaceable) {
				var missionCost = Mission.ReplacementCost;
				// Only the first cost is shown on the button; an empty cost list shows the no-cost
				// button instead.
				var hasCosts = missionCost.Count () > 0;
				ReplaceWithCostButton.gameObject.SetActive (hasCosts);
				ReplaceWithNoCostButton.SetActive (!hasCosts);
				if (hasCosts) {
					ReplaceWithCostButton.SetCostPresenter (missionCost.FirstOrDefault ());
				}

			}
		}

		protected virtual void UpdateReplaceButtonVisibility ()
		{
			replaceMissionContainer.SetActive (Mission.IsReplaceable);
			// May be null; only the replaceable container is required here.
			if (UnReplaceableMissionContainer != null) {
				UnReplaceableMissionContainer.SetActive (!Mission.IsReplaceable);
			}
		}

		/// <summary>
		/// Creates, initialises and shows one preview widget per presenter under the given grid,
		/// tagging it with the category that CenterStarsOnRewards later filters on.
		/// </summary>
		protected void AddRewardPreviewsToGrid (IEnumerable<IRewardPreviewPresenter> rewardPreviews, string category, UIGrid destination, ITooltipManager tooltips)
		{
			foreach (IRewardPreviewPresenter preview in rewardPreviews) {
				var rewardWidget = uiFactory.GetInstance<RewardPreviewWidget> (destination.transform);
				rewardWidget.Init (uiFactory, tooltips);
				rewardWidget.Show (preview, category);
				displayedRewards.Add (rewardWidget);
			}
		}

		private void UpdateRewardPreviews ()
		{
			DisposeRewardPreviews ();

			if (Mission.StarRewardPreviews != null && Mission.StarRewardPreviews.Count () > 0) {
				AddRewardPreviewsToGrid (Mission.StarRewardPreviews, "stars", starRewardGrid, tooltipManager);
			}

			// Crushing and loot previews both go into crushingRewardGrid with the bonus tooltips,
			// and either one turns the bonus label on.
			if (Mission.CrushingRewardPreviews != null && Mission.CrushingRewardPreviews.Count () > 0) {
				AddRewardPreviewsToGrid (Mission.CrushingRewardPreviews, "crushing", crushingRewardGrid, bonusRewardTooltipManager);
				EnableCrushingVictoryLabel ();
			}

			if (Mission.LootRewardPreview != null && Mission.LootRewardPreview.Count () > 0) {
				AddRewardPreviewsToGrid (Mission.LootRewardPreview, "lootwagon", crushingRewardGrid, bonusRewardTooltipManager);
				EnableCrushingVictoryLabel ();
			}
			// Runs before the grids reposition, so the bonus frame is anchored again one frame
			// later by the coroutine started from UpdateDifficultyIndicators.
			CenterBonusOnRewards ();
			starRewardGrid.Reposition ();
			crushingRewardGrid.Reposition ();
			extraRewardGrid.Reposition ();
			rewardsTable.Reposition ();
		}

		public void EnableCrushingVictoryLabel ()
		{
			var labelText = LocalizationManager.GetLocalizedString ("Briefing_Reward_Bonus");
			crushingRewardLabel.text = labelText;
			crushingRewardLabel.gameObject.SetActive (true);
		}

		private void CenterStarsOnRewards ()
		{
			if (rewardStars != null) {
				// First is the first preview of any category, which is a star preview whenever
				// stars exist, since stars are added first; with no star previews the anchors are
				// left as they were but still refreshed.
				var first = displayedRewards.FirstOrDefault ();
				var last = displayedRewards.LastOrDefault (w => w.Category == "stars");
				if (first != null && last != null) {
					rewardStars.leftAnchor.target = first.transform;
					rewardStars.rightAnchor.target = last.transform;
				}

				rewardStars.ResetAndUpdateAnchors ();
			}
		}

		private void CenterBonusOnRewards ()
		{
			if (crushingRewardGrid != null && rewardBonus != null) {
				var dispCrush = crushingRewardGrid.GetChildList ();
				
				// The bonus frame spans the first to last child of the crushing grid and is hidden
				// when the grid has none.
				if (dispCrush.Count > 0) {
					rewardBonus.gameObject.SetActive (true);
					rewardBonus.leftAnchor.target = dispCrush.First ();
					rewardBonus.rightAnchor.target = dispCrush.Last ();
					rewardBonus.ResetAndUpdateAnchors ();
				} else {
					rewardBonus.gameObject.SetActive (false);
				}
			}
		}

		private int SortRewardPreviews (IRewardPreviewPresenter lhs, IRewardPreviewPresenter rhs)
		{
			if (lhs.RewardType > rhs.RewardType)
				return 1;
			else if (lhs.RewardType < rhs.RewardType)
				return -1;
			else
				return 0;
		}

		private void DisposeRewardPreviews ()
		{
			foreach (var reward in displayedRewards) {
				reward.Dispose ();
			}
			displayedRewards.Clear ();
		}

		public void HandleOnStartBattleClicked ()
		{
			// Tracking happens only when a start callback is attached.
			if (OnStartBattleClicked != null) {
				OnStartBattleClicked (Mission);
				OnrampFunnel.TrackStartMission(Mission.Id);
			}
		}

		public void HandleOnReplaceTargetClicked ()
		{
			if (Mission.IsReplaceable) {
				OnReplaceTargetClicked (Mission);
			}
		}

		/// <summary>
		/// Releases subscriptions, child widgets and callbacks, then the two tooltip managers
		/// before the pool they draw from; the null checks let Dispose run even if Init or the
		/// button wiring never happened.
		/// </summary>
		public override void Dispose ()
		{
			base.Dispose ();

			if (startBattleButton != null) {
				startBattleButton.UnlistenNetworkStatus ();
			}
			if (replaceMissionButton != null) {
				replaceMissionButton.UnlistenNetworkStatus ();
			}
			DisposeRewardPreviews ();
			DisposeEnemyPortraits ();
			OnStartBattleClicked = null;
			OnReplaceTargetClicked = null;
			if (tooltipManager != null) {
				tooltipManager.Destroy ();
			}
			if (bonusRewardTooltipManager != null) {
				bonusRewardTooltipManager.Destroy ();
			}
			if (tooltipPool != null) {
				tooltipPool.Destroy ();
			}
		}

		public void ShowFactionTooltip ()
		{
			// Tooltip keys come from the battle type icon name: icon name X yields
			// WorldMap_BattleBriefing_Tooltip_Title_X and WorldMap_BattleBriefing_Tooltip_X.
			string titleServerString = "WorldMap_BattleBriefing_Tooltip_Title_" + Mission.BattleTypeIconName;
			string bodyServerString = "WorldMap_BattleBriefing_Tooltip_" + Mission.BattleTypeIconName;
			BattleBriefingFactionPresenter presenter = new BattleBriefingFactionPresenter (titleServerString, bodyServerString);
			tooltipManager.CreateTooltipIfNecessary (presenter, factionTooltipAnchor.transform.position);

			// Reports the tap to the tutorial controller as a custom action.
			GameFlowManager._TutorialController.HandleTutorialGameAction (TutorialGameAction.Custom, "TapBriefingFactionPopup");
		}

		/// <summary>
		/// Click callback from enemy portraits; opens a regiment tooltip at the portrait and
		/// reports the tap to the tutorial.
		/// </summary>
		public void HandleOnClicked (RegimentPortraitWidget widget)
		{
			BattleBriefingRegimentPresenter presenter = new BattleBriefingRegimentPresenter (widget.Regiment, Mission.BattleTypeIconName);
			tooltipManager.CreateTooltipIfNecessary (presenter, widget.transform.position);

			GameFlowManager._TutorialController.HandleTutorialGameAction (TutorialGameAction.Custom, "TapBriefingRegimentPortraitPopup");
		}
	}
}
