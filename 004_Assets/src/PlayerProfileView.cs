/*
 * Popup showing a player's profile, which is fetched asynchronously. The setup method shows a
 * loading ticker and asks LeaderboardsController for the profile. On success it fills name,
 * points, rank, army score, regiment portraits and medal counts; a null profile or a failure shows
 * the error panel. Init should run before any portrait is tapped, because the portrait click
 * handlers use the tooltip manager. Hiding destroys the GameObject, so each instance is shown only
 * once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using HeroUI;
using HeroUI.Leaderboard;
using HeroUI.Tooltips;
using HeroUI.Widgets;
using UnityEngine;

public class PlayerProfileView : BaseScreenView, IPopup
{
	/// <summary>
	/// Root's GameObject name must equal the medal type at the same index in MedalTypes for its
	/// amount to be filled.
	/// </summary>
	[Serializable]
	public class MedalReward
	{
		public GameObject Root;
		public UILabel Amount;
	}

	private const string ARMY_SCORE_LOCALE = "playerProfile_army_score";

	public UIButton CloseButton;
	public GameObject PlayerInfo;
	public GameObject Error;
	public GameObject LoadingTicker;
	public UILabel PlayerNameLabel;
	public UILabel PlayerPointsLabel;
	public UILabel PlayerRank;
	public UILabel ArmyScore;
	public UILabel AllianceLabel;
	public GameObject isPlayer;
	public GameObject isEnemy;
	public UIGrid RegimentGrid;
	public UIGrid MedalGrid;
	public MedalReward[] Medals;

	private bool _isShown;
	private ITooltipManager _tooltipManager;

	public bool IsShown { get { return _isShown; } }

	public bool CanCloseWithBackButton { get { return true; } }

	public void Init(ITooltipManager tooltipManager)
	{
		_tooltipManager = tooltipManager;
	}

	public void SetupPlayerProfileView(LeaderboardsController leaderboardController, MonthlyRanking rankingData)
	{
		SetupPlayerProfileView(leaderboardController, rankingData.userId, rankingData.playerName, rankingData.points.ToString());
	}

	public void SetupPlayerProfileView(LeaderboardsController leaderboardController, PlayerRanking rankingData)
	{
		SetupPlayerProfileView(leaderboardController, rankingData.userId, rankingData.name, rankingData.points.ToString());
	}

	public void SetupPlayerProfileView(LeaderboardsController leaderboardController, string requestedUserId, string playerName, string points)
	{
		// Marked shown at setup, before OnShow runs.
		_isShown = true;

		// Adds the close listener only when none exists, so a repeated setup does not stack Close
		// calls.
		if (CloseButton != null && CloseButton.onClick.Count == 0) {
			CloseButton.onClick.Add(new EventDelegate(delegate {
				Close();
			}));
		}

		// Reset to the loading state while the request is outstanding.
		PlayerInfo.SetActive(false);
		Error.SetActive(false);
		LoadingTicker.SetActive(true);
		MedalGrid.gameObject.SetActive(false);

		// The first callback takes the profile and treats null as an error; the second handles a
		// failed request.
		leaderboardController.GetPlayerProfile(requestedUserId, delegate(PlayerProfile playerProfile) {
			if (playerProfile != null) {
				LoadingTicker.SetActive(false);
				PlayerInfo.SetActive(true);

				PlayerNameLabel.text = playerName;
				PlayerPointsLabel.text = playerProfile.pvpPoints.ToString();
				if (!String.IsNullOrEmpty(playerProfile.estimatedRankBracket)) {
					PlayerRank.text = LocalizationManager.GetLocalizedString (playerProfile.estimatedRankBracket);
				} else {
					// The estimated bracket takes priority; otherwise a negative rank is shown as
					// 0.
					PlayerRank.text = Math.Max(0, playerProfile.rank).ToString ();
				}
				ArmyScore.text = PrintArmyScore (playerProfile.armyScore);

				ShowRegiments(playerProfile.regiments);

				// Compares the stored user id with the requested id to choose own or enemy
				// decoration.
				var identity = IdentityPreferences.GetIdentity("userId");
				isPlayer.SetActive(identity == requestedUserId);
				isEnemy.SetActive(identity != requestedUserId);

				bool medalStatsEnabled = true;
				MedalGrid.gameObject.SetActive(medalStatsEnabled);

				if (medalStatsEnabled) {
					// Runs to the shorter of MedalTypes and Medals; e.g. 6 types and 5 slots leave
					// the sixth type unshown. A slot whose root name does not match its type is
					// hidden and logged.
					for (var i = 0; i < NamingConventions.MetaGameConstants.MedalTypes.Length && i < Medals.Length; i++) {
						var supplyType = NamingConventions.MetaGameConstants.MedalTypes[i];

						if (Medals[i].Root.name == supplyType) {
							ParsedResource amountResource = null;
							// A medal type missing from the profile shows "-".
							if (playerProfile.medals.TryGetValue(supplyType, out amountResource)) {
								Medals[i].Amount.text = amountResource.stock.ToString();
							} else {
								Medals[i].Amount.text = "-";
							}
							
						} else {
							DebugLog.Warning("UI does not match configuration for {0}", supplyType);
							Medals[i].Root.SetActive(false);
						}
					}

					// Repositioned after slots may have been hidden, so the grid closes any gaps.
					MedalGrid.Reposition();
				}
			} else {
				ShowError(requestedUserId);
			}
		},
			delegate(Exception exception) {
				// Hides the ticker before ShowError, which hides it as well.
				LoadingTicker.SetActive(false);
				ShowError(requestedUserId);
			});
	}

	public void Close()
	{
		Hide();
	}

	protected override void OnShow()
	{
		_isShown = true;
	}

	protected override void OnHide()
	{
		_isShown = false;

		// Destroying on hide makes the popup single-use.
		Destroy(this.gameObject);
	}

	private void ShowError(string requestedUserId)
	{
		Error.SetActive(true);
		LoadingTicker.SetActive(false);

		DebugLog.SilentError("Could not retrieve player profile for user {0}", requestedUserId);
	}

	/// <summary>
	/// Adds a portrait under RegimentGrid for each regiment, highest score first. The grid is not
	/// cleared first, so every call adds more portraits.
	/// </summary>
	private void ShowRegiments(Dictionary<string, ParsedStatefulRegiment> regimentsDictionary)
	{
		var regimentDisplayOptions = new RegimentDisplayOptions();
		regimentDisplayOptions.DisableCollider = false;
		regimentDisplayOptions.KeepImprovementHidden = true;
		regimentDisplayOptions.ProgressBar = false;

		var orderedData = regimentsDictionary.OrderByDescending(pair => pair.Value.score);

		foreach (var dataPair in orderedData) {
			var regiment = dataPair.Value;

			var portraitWidget = Services.UiFactory.GetInstance<RegimentPreviewPortraitWidget>(RegimentGrid.transform, Vector3.zero);
			portraitWidget.Show(regiment, regimentDisplayOptions);
			portraitWidget.SetPortraitFlipping (UIBasicSprite.Flip.Horizontally);
			portraitWidget.SetBackgroundSprite(NamingConventions.Assets.UnitPortraitInactiveBackgroundSpriteName(1), null);
			portraitWidget.SetSelectedBackgroundSprite (NamingConventions.Assets.UnitPortraitActiveBackgroundSpriteName (1));

			// Clears the portrait's button listeners so that a tap only opens this regiment's
			// tooltip.
			var collider = portraitWidget.gameObject.GetComponent<UIButton>();

			collider.onClick.Clear();
			// One presenter is built per portrait and captured by the click delegate.
			var presenter = new BattleBriefingRegimentSimplePresenter(regiment, portraitWidget.StatelessRegiment);
			collider.onClick.Add(new EventDelegate(delegate{
				_tooltipManager.CreateTooltipIfNecessary(presenter, portraitWidget.transform.position);
			}));
		}

		RegimentGrid.Reposition();
	}

	/// <summary>
	/// Returns the localized label and the formatted score joined by a space.
	/// </summary>
	public string PrintArmyScore(double score)
	{
		string localizedArmyScore = LocalizationManager.GetLocalizedString(ARMY_SCORE_LOCALE);
		return string.Format("{0} {1}", localizedArmyScore, StringUtils.ArmyScoreToString(score));
	}
}
