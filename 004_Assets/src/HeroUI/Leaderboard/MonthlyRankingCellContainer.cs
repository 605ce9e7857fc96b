using System;
using HeroUI;
using HeroUI.Presenter.Objects;
using SB = System.Text.StringBuilder;

namespace HeroUI.Leaderboard {
    //Container / Model for Monthly Ranking Cell 
    public class MonthlyRankingCellContainer {
        //Monthly Ranking Cell Type
        public PlayerRankingTableCell.CellType CellType;

        public ParsedBracketConfig BracketData;

        /// <summary>
        /// Both flags start false and are set only by whoever fills the container.
        /// </summary>
        public bool IsRankBracket = false;

        //Flag to check if bracket is top player rank brackets
        public bool IsTopPlayerBrackets = false;


        //Cell that contains monthly ranking data i.e. Top performer and your rank
        public MonthlyRanking RankingData;
    }
}
