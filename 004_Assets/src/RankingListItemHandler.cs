/*
 * Fills one ranking row with rank, name and points, tinting all three labels in the own-player or
 * other-player color. The rank gets a trailing period, so "3" shows as "3.". An empty or null name
 * falls back to the player name from the invasions controller on the own row and to "Unnamed Hero"
 * on other rows.
 */
using UnityEngine;

public class RankingListItemHandler : UIHandler 
{
    public UILabel _PlayerRank {
        get {
            return this._playerRank;
        }
    }

    public UILabel _PlayerName {
        get {
            return this._playerName;
        }
    }

    public UILabel _RankingPoints {
        get {
            return this._rankingPoints;
        }
    }

    public UILabel _rankingPoints;
    public UILabel _playerRank;
    public UILabel _playerName;

    public Color otherPlayerColor;
    public Color yourPlayerColor;

    public void UpdateData(string ranking, string name, string points, bool isOwn = false)
    {
        Color color = this.otherPlayerColor;
        if (isOwn) 
        {
            color = this.yourPlayerColor;
        }

        this._playerRank.text = ranking + ".";
        this._playerName.text = name;
        this._rankingPoints.text = points;

        if (string.IsNullOrEmpty(name)) 
        {
            this._playerName.text = "Unnamed Hero";
            if (isOwn) 
            {
                this._playerName.text = GameFlowManager._InvasionsController._PlayerName;
            }
        }

        this._playerRank.color = color;
        this._playerName.color = color;
        this._rankingPoints.color = color;
    }
}
