/*
 * Renders one row of a leaderboard table, either a player's ranking or a bracket header.
 * ShowRanking and ShowLeaderboard both pass into ShowPlayerRanking, which fills the name and rank,
 * lets ShowRankingData activate and fill the stats panel for the ranking type, then sets colours
 * and wires the profile button. ShowBracket instead colours labels and picks sprites from the
 * bracket name, and stores that colour in currentBracketColor. SetPassed reuses the stored colour,
 * so it expects ShowBracket to have run on the cell first. UserId should be set before rows are
 * shown, because it is compared with each row's user id to choose own-row or other-row styling.
 */
using System;
using HeroUI.Leaderboard;
using HeroUI.Tooltips;
using HeroUI.Widgets;
using UnityEngine;

namespace HeroUI
{
	public class PlayerRankingTableCell : UIWidget<TableSeparatorCell>, IUITableViewCell
	{
		/// <summary>
		/// Chooses which reuse identifier the table pools this cell under, so player rows and
		/// bracket headers are pooled apart.
		/// </summary>
		public enum CellType { leaderboard, leaderboardBracket };

		public const string LEADERBOARD_REUSE_IDENTIFIER = "PlayerRankingTableCell";
		public const string BRACKET_REUSE_IDENTIFIER = "LeaderboardBracketTableCell";
		/// <summary>
		/// Localization key for the text placed before a bracket's upper bound, as in "{divider}
		/// 10".
		/// </summary>
		private const string BRACKET_DIVIDER_LOCAL = "leaderboards_bracket_divider_top";

		
		/// <summary>
		/// Colour picked by the latest ShowBracket call; SetPassed(false) restores the trophies
		/// label to it.
		/// </summary>
		private Color currentBracketColor;

		/// <summary>
		/// Tints chosen by bracket name in ShowBracket; a name matching none of the five keeps the
		/// bronze tint.
		/// </summary>
		private Color color_bronze = new Color(0.9803922f, 0.9411765f, 0.8627451f);
		private Color color_silver = new Color(0.9254902f, 0.9254902f, 0.9254902f);
		private Color color_gold = new Color(0.9882353f, 0.9686275f, 0.8196079f);
		private Color color_platinum = new Color(0.8705882f, 0.8784314f, 1);
		
		private Color color_diamond = new Color(0.9921569f, 0.972549f, 0.9058824f);
		
		
		/// <summary>
		/// Read only by ReuseIdentifier.
		/// </summary>
		public CellType Type;

		/// <summary>
		/// Id of the viewing player; a row whose user id equals it gets the own highlight and white
		/// text.
		/// </summary>
		public string UserId {
			get;
			set;
		}

		public UILabel NameLabel;
		public UILabel RankLabel;

        public LeaderboardRankingTrophies Trophies;
        public LeaderboardRankingMedals Medals;
        public LeaderboardRankingArmyScore ArmyScore;
        public LeaderboardRankingSkulls Skulls;

		public UILabel WinsLabel;
		public UILabel LossesLabel;

		public GameObject OwnHighlight;
		public GameObject EnemyHighlight;

		public UIButton ShowProfileButton;

        public UISprite PlayerDividerSprite;
		public UILabel TopBracketLabel;
		public UISprite BracketDividerSpriteLeft;
		public UISprite BracketDividerSpriteRight;
        public UISprite BracketBottomSprite;
		public UISprite BracketChestSprite;
		public UISprite BracketTrophySprite;
	    public UISprite BracketPassedSprite;
		/// <summary>
		/// Called by HandleTapOnChest with this cell; when null, chest taps do nothing.
		/// </summary>
		public Action<PlayerRankingTableCell> OnChestTapped;

	    /// <summary>
	    /// Filled by ShowBracket, so a handler that receives the cell through OnChestTapped can
	    /// read which bracket it shows.
	    /// </summary>
	    public int CurrentBracketId;
	    public string CurrentBracketName;

		/// <summary>
		/// Every Type other than leaderboard maps to the bracket identifier.
		/// </summary>
		public string ReuseIdentifier {
			get { return Type == CellType.leaderboard ? LEADERBOARD_REUSE_IDENTIFIER : BRACKET_REUSE_IDENTIFIER; }
		}

		public UIWidget Widget {
			// Looks up the component on each access rather than caching it.
			get { return this.gameObject.GetComponent<UIWidget> (); }
		}

		/// <summary>
		/// Null input leaves the cell as it was. The ranking goes in as playerRanking with no
		/// monthly data, so rankingType must be a type that ShowRankingData reads from
		/// PlayerRanking.
		/// </summary>
		public void ShowRanking(PlayerRanking playerRanking, LeaderboardRankingType rankingType)
		{
			if (playerRanking == null) {
				return;
			}

			ShowPlayerRanking(playerRanking.userId, playerRanking.name, playerRanking.rank, playerRanking.points, playerRanking, null, rankingType);
		}

		/// <summary>
		/// Always uses the monthly type and passes only the monthly data, so ShowRankingData reads
		/// its points and the profile button opens the monthly profile.
		/// </summary>
		public void ShowLeaderboard(MonthlyRankingCellContainer data)
		{
			if (data == null || data.RankingData == null) {
				return;
			}
			MonthlyRanking playerRanking = data.RankingData;
			ShowPlayerRanking(playerRanking.userId, playerRanking.playerName, playerRanking.Rank, playerRanking.points, null, data.RankingData, LeaderboardRankingType.monthly);
		}

		/// <summary>
		/// Returns without changes when there is no bracket data; otherwise sets labels, colours
		/// and sprites from the bracket.
		/// </summary>
		public void ShowBracket(MonthlyRankingCellContainer data)
		{
            if (data == null || data.BracketData == null) {
                return;
            }
            
            var bracket = data.BracketData;

            // Reset to bronze first, so a reused cell does not keep the previous bracket's tint
            // when the name matches none of the known ones.
            currentBracketColor = color_bronze;


            CurrentBracketId = bracket.id;
            CurrentBracketName = bracket.name;

			// Hidden by default; only the rank-bracket branch below shows it again.
			if(TopBracketLabel != null)
			{
				TopBracketLabel.gameObject.SetActive(false);
			}

			// Exact, case-sensitive comparisons; the names are distinct, so at most one of these
			// independent checks matches.
			if(bracket.name=="bronze"){ 
				currentBracketColor = color_bronze;
			}
			if(bracket.name=="silver"){ 
				currentBracketColor = color_silver;
			}
			if(bracket.name=="gold"){ 
				currentBracketColor = color_gold;
			}
			if(bracket.name=="platinum"){ 
				currentBracketColor = color_platinum;
			}
			if(bracket.name=="diamond"){ 
				currentBracketColor = color_diamond;
			}

                
            if (NameLabel != null) 
			{
                // The top-players header uses a fixed key; other brackets use a key derived from
                // the bracket id.
                if(data.IsTopPlayerBrackets) {
                    NameLabel.text = LocalizationManager.GetLocalizedString("leaderboards_top_players");
                }
                else {
					NameLabel.text = LocalizationManager.GetLocalizedString(NamingConventions.Localization.Bracket(bracket.id));
                }
                NameLabel.color = currentBracketColor;
			}

			// Text priority: top players gives "{divider} 10"; a rank bracket gives "minPoints+"
			// and shows "{divider} max" on TopBracketLabel; platinum gives "min+"; any other
			// bracket gives a range, e.g. min 100 and max 199 give "100-199". The trophy sprite is
			// shown in every case except top players.
			if(Trophies.TrophiesLabel	!= null)
			{
				var localizedBracketDividerTop	= LocalizationManager.GetLocalizedString	(BRACKET_DIVIDER_LOCAL);
				if(data.IsTopPlayerBrackets) {
					Trophies.TrophiesLabel.text = String.Format ("{0} {1}", localizedBracketDividerTop, "10");
				} else if(data.IsRankBracket) {
					Trophies.TrophiesLabel.text = bracket.minPoints + "+";
					if(TopBracketLabel != null)
					{
						TopBracketLabel.gameObject.SetActive(true);
						TopBracketLabel.text = String.Format ("{0} {1}", localizedBracketDividerTop, bracket.max);
					}

					BracketTrophySprite.gameObject.SetActive(true);
				} else if(bracket.name == "platinum"){
					Trophies.TrophiesLabel.text = bracket.min + "+";
					BracketTrophySprite.gameObject.SetActive(true);
				} else {
					Trophies.TrophiesLabel.text = bracket.min + "-" + bracket.max;
					BracketTrophySprite.gameObject.SetActive(true);
				}
				
				Trophies.TrophiesLabel.color = currentBracketColor;
			}

			if(BracketDividerSpriteLeft != null)
			{
				// Both dividers share a sprite named from the bracket, e.g.
				// "leaderboard_bracket_gold".
				BracketDividerSpriteLeft.spriteName = "leaderboard_bracket_" + bracket.name;
			}

			if(BracketDividerSpriteRight != null)
			{
				BracketDividerSpriteRight.spriteName = "leaderboard_bracket_" + bracket.name;
			}

			if(BracketChestSprite != null)
			{
				// Each bracket starts as not passed; SetPassed swaps the chest and passed sprites
				// afterwards. BracketPassedSprite is expected to be assigned whenever the chest
				// sprite is.
				BracketChestSprite.gameObject.SetActive(true);
			    BracketPassedSprite.gameObject.SetActive(false);
				BracketChestSprite.spriteName = "icon_leaderboard_" + bracket.name;
			}
		}

        /// <summary>
        /// Passed replaces the trophies text with localized passed text in green; not passed only
        /// restores the bracket colour and keeps the text that ShowBracket wrote. The chest and
        /// passed sprites are always shown one at a time.
        /// </summary>
        public void SetPassed(bool passed) {
            if (passed) {
                Trophies.TrophiesLabel.text = LocalizationManager.GetLocalizedString("Leaderboard_Season_Passed");
                Trophies.TrophiesLabel.color = new Color(0.4509804f, 0.8039216f, 0.09803922f);
            } else {
                Trophies.TrophiesLabel.color = currentBracketColor;
            }

            BracketChestSprite.gameObject.SetActive(!passed);
            BracketPassedSprite.gameObject.SetActive(passed);
        }

		/// <summary>
		/// Callers pass exactly one of playerRanking and monthlyRanking; the other is null.
		/// </summary>
		private void ShowPlayerRanking(string userId, string playerName, int playerRank, long playerPoints, PlayerRanking playerRanking, MonthlyRanking monthlyRanking, LeaderboardRankingType rankingType) {
			if (NameLabel != null) {
				NameLabel.text = (playerName == null ? string.Empty : playerName);
			}
			if (RankLabel != null) {
				// A rank of 0 or below means no exact rank. The row then shows the localized
				// estimated bracket from PlayerRanking if it has one, or else nothing, so monthly
				// rows with rank 0 stay blank.
				if (playerRank > 0) {
					RankLabel.text = playerRank.ToString ();
				} else if(playerRanking != null && !String.IsNullOrEmpty(playerRanking.estimatedRankBracket))
				{
					RankLabel.text = LocalizationManager.GetLocalizedString(playerRanking.estimatedRankBracket);
				}else{
					RankLabel.text = string.Empty;
				}
			}

			ShowRankingData (playerRanking, monthlyRanking, rankingType);

			// String equality, so a null UserId counts as a match for a row whose id is also null.
			SetHighlight (UserId == userId);

		    // Own row in white, others in grey (0.725 on each channel). Colours go on the labels
		    // of every panel, including hidden ones, so a reused cell carries no earlier styling.
		    // These labels are used without null checks, so all must be assigned.
		    var colorHighlight = new Color(1f, 1f, 1f);
		    var colorCommon = new Color(0.7254902f, 0.7254902f, 0.7254902f);

		    if (UserId == userId)
		    {
		        NameLabel.color = colorHighlight;
		        RankLabel.color = colorHighlight;

		        Trophies.TrophiesLabel.color = colorHighlight;
		        Medals.BronzeMedalLabel.color = colorHighlight;
		        Medals.SilverMedalLabel.color = colorHighlight;
		        Medals.GoldMedalLabel.color = colorHighlight;
		        Medals.PlatinumMedalLabel.color = colorHighlight;
		        Medals.DiamondMedalLabel.color = colorHighlight;
		        Medals.StarMedalLabel.color = colorHighlight;
		        ArmyScore.ArmyScoreLabel.color = colorHighlight;
		        Skulls.BronzeSkullLabel.color = colorHighlight;
		        Skulls.SilverSkullLabel.color = colorHighlight;
		        Skulls.GoldSkullLabel.color = colorHighlight;
		    }
		    else
		    {
		        NameLabel.color = colorCommon;
		        RankLabel.color = colorCommon;

		        Trophies.TrophiesLabel.color = colorCommon;
		        Medals.BronzeMedalLabel.color = colorCommon;
		        Medals.SilverMedalLabel.color = colorCommon;
		        Medals.GoldMedalLabel.color = colorCommon;
		        Medals.PlatinumMedalLabel.color = colorCommon;
		        Medals.DiamondMedalLabel.color = colorCommon;
		        Medals.StarMedalLabel.color = colorCommon;
		        ArmyScore.ArmyScoreLabel.color = colorCommon;
		        Skulls.BronzeSkullLabel.color = colorCommon;
		        Skulls.SilverSkullLabel.color = colorCommon;
		        Skulls.GoldSkullLabel.color = colorCommon;
		    }

            if (ShowProfileButton != null) {
                // Cleared first because cells are reused; otherwise listeners would pile up and
                // one tap would open the profiles of earlier rows. With no ranking data, the
                // button keeps no listener.
                ShowProfileButton.onClick.Clear ();
                if (playerRanking != null || monthlyRanking != null) {
					// The delegate captures this call's ranking objects and opens the profile of
					// whichever is non-null.
					ShowProfileButton.onClick.Add (new EventDelegate (delegate {
						if (playerRanking != null) {
							ScreenServices.Instance.PopupFactory.ShowPlayerProfile (playerRanking);
						}
						if (monthlyRanking != null) {
							ScreenServices.Instance.PopupFactory.ShowPlayerProfile (monthlyRanking);
						}
					}));
					
                }
            }
		}

		/// <summary>
		/// The trophies panel serves both the trophies and the monthly types; each other panel
		/// serves one type. A type with no case below leaves every panel hidden.
		/// </summary>
		private void ShowRankingData(PlayerRanking playerRanking, MonthlyRanking monthlyRanking, LeaderboardRankingType rankingType) {

            Trophies.gameObject.SetActive(rankingType == LeaderboardRankingType.trophies || rankingType == LeaderboardRankingType.monthly);
            Medals.gameObject.SetActive(rankingType == LeaderboardRankingType.medals);
            ArmyScore.gameObject.SetActive(rankingType == LeaderboardRankingType.armyScore);
		    Skulls.gameObject.SetActive(rankingType == LeaderboardRankingType.skulls);

			switch (rankingType) {
			    case LeaderboardRankingType.trophies:
					Trophies.TrophiesLabel.text = playerRanking.points.ToString();
			        break;
			    case LeaderboardRankingType.medals:
					// Missing keys show "0"; present values are shown through ToString.
					Medals.BronzeMedalLabel.text = (playerRanking.details.ContainsKey("PVP_Medal_Bronze") ? playerRanking.details["PVP_Medal_Bronze"].ToString() : "0");
                    Medals.SilverMedalLabel.text = (playerRanking.details.ContainsKey("PVP_Medal_Silver") ? playerRanking.details["PVP_Medal_Silver"].ToString() : "0");
                    Medals.GoldMedalLabel.text = (playerRanking.details.ContainsKey("PVP_Medal_Gold") ? playerRanking.details["PVP_Medal_Gold"].ToString() : "0");
                    Medals.PlatinumMedalLabel.text = (playerRanking.details.ContainsKey("PVP_Medal_Platinum") ? playerRanking.details["PVP_Medal_Platinum"].ToString() : "0");
                    Medals.DiamondMedalLabel.text = (playerRanking.details.ContainsKey("PVP_Medal_Diamond") ? playerRanking.details["PVP_Medal_Diamond"].ToString() : "0");
                    Medals.StarMedalLabel.text = (playerRanking.details.ContainsKey("PVP_Medal_Star") ? playerRanking.details["PVP_Medal_Star"].ToString() : "0");
                    break;
			    case LeaderboardRankingType.armyScore:
                    ArmyScore.ArmyScoreLabel.text = StringUtils.ArmyScoreToString(playerRanking.points);
			        break;
			    case LeaderboardRankingType.skulls:
					// Skull counts are read from the keys "1", "2" and "3" for the bronze, silver
					// and gold labels.
					Skulls.BronzeSkullLabel.text = (playerRanking.details.ContainsKey("1") ? playerRanking.details["1"].ToString() : "0");
					Skulls.SilverSkullLabel.text = (playerRanking.details.ContainsKey("2") ? playerRanking.details["2"].ToString() : "0");
					Skulls.GoldSkullLabel.text = (playerRanking.details.ContainsKey("3") ? playerRanking.details["3"].ToString() : "0");
                    break;
                case LeaderboardRankingType.monthly:
					Trophies.TrophiesLabel.text = monthlyRanking.points.ToString();

			        break;
			}
		}

		/// <summary>
		/// When both objects are assigned, exactly one of them is active.
		/// </summary>
		public void SetHighlight(bool isOwn) {
			if (OwnHighlight != null) {
				OwnHighlight.SetActive(isOwn);
			}
			if (EnemyHighlight != null) {
				EnemyHighlight.SetActive(!isOwn);
			}
		}

        /// <summary>
        /// Does nothing when no handler is set.
        /// </summary>
        public void HandleTapOnChest() {
            if (OnChestTapped != null) {
                OnChestTapped(this);
            }
        }

	}

}
