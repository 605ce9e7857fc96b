/*
 * Displays one battle log entry as a reusable table cell, showing a portrait, localized
 * description, defeated marker, running elapsed-time label, "new" badge and a row of difficulty
 * skulls. Load stores the presenter and fills every widget. It derives the elapsed seconds from
 * the entry's creation time and feeds them to an ElapsedTimeAnimator, which reports formatted text
 * back through HandleOnElapsedTimeChanged. Seen state is kept in PlayerPrefs under a key built
 * from the battle id and creation time. Inactive entries are marked seen as they load, and active
 * ones are marked seen when clicked.
 */
using HeroUI;
using HeroUI.Presenter.Objects;
using UnityEngine;

public class EventLogEntryHandler : UIHandler, ICallbackAfterTimeController, IUITableViewCell
{
    public UILabel _DescriptionLabel;

    public UILabel _TimeLabel;

    public UISprite _isDefeated;

    public UISprite _Portrait;

    public UISprite _IsNewSprite;

    public UISprite[] difficultyIndicators;

    public UITable difficultyTable;

    public static readonly string ClassReuseIdentifier = "TrainingCardSetCell";

    private System.Action<string> _onClickEntry;

    public System.Action<string> _OnClickEntry
    {
        get
        {
            return this._onClickEntry;
        }

        set
        {
            this._onClickEntry = value;
        }
    }

    public string ReuseIdentifier
    {
        get
        {
            return ClassReuseIdentifier;
        }
    }

    public UIWidget Widget
    {
        get
        {
            return gameObject.GetComponent<UIWidget>();
        }
    }

    private IBattleLogItemPresenter _log;

    public override void OnClick(GameObject obj)
    {
        // _log is read here, so Load must have run on this cell before a click is handled;
        // inactive (defeated) entries ignore clicks.
        if (_onClickEntry != null && _log.IsActive == true)
        {
            // The entry is marked seen and the badge hidden before the callback runs, so the badge
            // is already gone whatever the callback then opens.
            this.MarkSeen();
            this.RefreshSeen();
            _onClickEntry(_log.BattleId);
        }
    }

	public void Load ( IBattleLogItemPresenter log, int stars ) 
	{
        _log = log;
		_Portrait.spriteName = _log.Icon;
		_DescriptionLabel.text = LocalizationManager.GetLocalizedString ( log.Description );

        _isDefeated.gameObject.SetActive(!log.IsActive);

        // Both values are Unix seconds; for example, now 1000 and CreatedAt 940 give 60 elapsed
        // seconds.
        int elapsedSeconds = HeroTime.UtcNowUnix - _log.CreatedAt;

        // One animator is kept per cell instance, so a reused cell only resets its elapsed value
        // instead of creating another animator.
        if (timeUpdater == null)
        {
            timeUpdater = new ElapsedTimeAnimator(elapsedSeconds, this.HandleOnElapsedTimeChanged, this);
        }
        else 
        {
            timeUpdater.Update(elapsedSeconds);
        }

        // Defeated entries are marked seen as soon as they load, so they never show the new badge.
        if (!log.IsActive)
        {
            this.MarkSeen();
        }

        this.RefreshSeen();
        this.RefreshStars(stars);
    }

    private void HandleOnElapsedTimeChanged(string formattedTime)
    {
        string formattedText = LocalizationManager.GetLocalizedStringWithFormat("EventLog_ElapsedTime", formattedTime);
        _TimeLabel.text = formattedText;
    }

    ElapsedTimeAnimator timeUpdater;

    /// <summary>
    /// Resets every skull to hidden and normal, then shows the first `stars` of them, using the
    /// hard sprite only when stars equals the indicator count. With 3 indicators, stars 3 shows
    /// three hard skulls, stars 2 shows two normal ones, and stars 5 shows three normal ones
    /// because 5 is not 3. Zero or negative shows none.
    /// </summary>
    private void RefreshStars(int stars)
    {
        for (int i = 0; i < difficultyIndicators.Length; i++)
        {
            difficultyIndicators[i].gameObject.SetActive(false);
            difficultyIndicators[i].spriteName = "map_skull_difficulty";
        }

        for (int i = 0; i < stars; i++)
        {
            if (i >= difficultyIndicators.Length)
            {
                break;
            }

            if (stars == difficultyIndicators.Length)
            {
                difficultyIndicators[i].spriteName = "map_skull_difficulty_hard";
            }

            difficultyIndicators[i].gameObject.SetActive(true);
        }

        // The table is laid out again after toggling, so the visible skulls close up.
        difficultyTable.Reposition();
    }

    private void RefreshSeen()
    {
        _IsNewSprite.gameObject.SetActive(!SeenBefore());
    }

    private bool SeenBefore()
    {
        return PlayerPrefs.HasKey(GenerateSeenLogKey());
    }

    private void MarkSeen()
    {
        PlayerPrefs.SetString(GenerateSeenLogKey(), "true");
    }

    /// <summary>
    /// BattleId "b1" with CreatedAt 940 gives "SeenLog_b1_940"; only the key's presence matters,
    /// not the stored value.
    /// </summary>
    private string GenerateSeenLogKey()
    {
        return "SeenLog_" + _log.BattleId + "_" + _log.CreatedAt;
    }

    /// <summary>
    /// The animator is stopped only if Load ever created one, and the click callback is dropped
    /// after the base teardown.
    /// </summary>
    public override void OnDestroy()
    {
        if(timeUpdater != null)
        {
            timeUpdater.Stop();
        }

        base.OnDestroy();

        _onClickEntry = null;
    }

    /// <summary>
    /// Satisfies ICallbackAfterTimeController by delegating to MonoBehaviourExtensions with this
    /// component as host; Load passes the cell itself to ElapsedTimeAnimator.
    /// </summary>
    public void InvokeAfterTime(System.Action callback, float timeInSeconds)
    {
        MonoBehaviourExtensions.InvokeAfterTime(this, callback, timeInSeconds);
    }
}
