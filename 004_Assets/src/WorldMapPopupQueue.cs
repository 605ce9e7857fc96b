/*
 * Queues world-map popups and shows them one at a time. Each QueueablePopupOperation added to
 * WorldMapPopupQueue is sorted by descending Priority and started only while the UI executor is in
 * the WorldMap state and nothing is running. The started operation receives the queue's finish
 * callback, and its Refresh calls Finish to release the queue for the next one. Operations that do
 * not permit tutorials disable and cancel the current tutorial while shown, and tutorials come
 * back once a finished operation leaves nothing startable.
 */
using System.Collections.Generic;
using System;
using HeroUI;
using Tutorial;
using HeroLinq;
using Hero.Tracking;
using HeroUI.Presenter;
using HeroUI.Presenter.Objects;
using NamingConventions;

/// <summary>
/// Execute shows the popup, Register stores the callback the queue supplies, and Finish invokes it;
/// after Dispose, Finish does nothing.
/// </summary>
public abstract class QueueablePopupOperation{
    protected Action _onFinished;

    public abstract void Refresh();
    public abstract void Execute(IUIExecutor executor, IPopupFactory popupFactory);
  
    /// <summary>
    /// The default false makes the queue suspend tutorials while this popup runs.
    /// </summary>
    public virtual bool PermitTutorial
    {
        get
        {
            return false;
        }
    }
  
    /// <summary>
    /// Higher values sort ahead of lower ones in the queue; the default is 0.
    /// </summary>
    public virtual int Priority
    {
        get
        {
            return 0;
        }
    }
  
    public void Register(Action onFinished)
    {
        _onFinished = onFinished;
    }
  
    protected void Finish()
    {
        if(_onFinished != null) _onFinished();
    }
  
    public void Dispose()
    {
        _onFinished = null;
    }
}

public class NotificationPopupOperation : QueueablePopupOperation
{
    private string _message;
  
    public NotificationPopupOperation(string message)
    {
        _message = message;
    }
  
    public override void Execute(IUIExecutor executor, IPopupFactory popupFactory)
    {
        executor.ShowNotificationPopup(_message);
    }
  
    /// <summary>
    /// Finishing on Refresh means the queue is released at the next queue Refresh after the popup
    /// was shown.
    /// </summary>
    public override void Refresh()
    {
        Finish();
    }
}
/// <summary>
/// Splits reward token entries into medals, matched by name against MetaGameConstants.MedalTypes,
/// and ordinary rewards. Rank, Tier and SeasonId keep their defaults of -1, -1 and n/a, since the
/// constructor does not set them.
/// </summary>
public class LeaderboardRewardsViewData
{
    public int Rank = -1;
    public int Tier = -1;
    public int Bracket;
    public int Points;
    public string SeasonId = "n/a";
    public bool IsRankUpMidseason;

    public LeaderboardRewardsViewData(ParsedRewardToken rewardsToken, bool isMidseason)
    {
        IsRankUpMidseason = isMidseason;

        var rewards = new List<Reward>();
        var medals = new List<Reward>();

        foreach (var parsedReward in rewardsToken.rewards)
        {
            if (IsMedal(parsedReward))
            {
                medals.Add(new Reward(parsedReward, new RewardActionExecutor()));
            }
            else
            {
                rewards.Add(new Reward(parsedReward, new RewardActionExecutor()));
            }
        }

        Rewards = rewards;

        // Medals stays null when no medal was found, while Rewards is always a list, possibly
        // empty.
        if (medals.Count > 0)
        {
            Medals = medals;
        }
    }

    public List<Reward> Rewards { get; private set; }
    public List<Reward> Medals { get; private set; }

    static bool IsMedal(ParsedReward parsedReward)
    {
        return MetaGameConstants.MedalTypes.Contains(parsedReward.name);
    }
}

public class LeaderboardRewardsPopupOperation : QueueablePopupOperation
{
    private LeaderboardRewardsViewData viewData;

    public LeaderboardRewardsPopupOperation(LeaderboardRewardsViewData viewData)
    {
        this.viewData = viewData;
    }

    public override void Execute(IUIExecutor executor, IPopupFactory popupFactory)
    {
        executor.ShowLeaderboardRewards(viewData);
    }

    public override void Refresh()
    {
        Finish();
    }
}

public class LeaderboardBracketChangedPopupOperation : QueueablePopupOperation
{
    private string bracket;

    public LeaderboardBracketChangedPopupOperation(string bracket)
    {
        this.bracket = bracket;
    }

    public override void Execute(IUIExecutor executor, IPopupFactory popupFactory)
    {
        executor.ShowLeaderboardBracketChanged(bracket);
    }

    public override void Refresh()
    {
        Finish();
    }
}

public class NewSeasonPopupOperation : QueueablePopupOperation
{
    private string _season;
  
    public NewSeasonPopupOperation(string season)
    {
        _season = season;
    }
  
    public override void Execute(IUIExecutor executor, IPopupFactory popupFactory)
    {
        executor.ShowLeaderboardNewSeason(_season);
    }
  
    public override void Refresh()
    {
        Finish();
    }
}

public class ShireLiberationPopupOperation : QueueablePopupOperation
{
    private List<Reward> _rewards;
    private IViewPresenter _viewPresenter;
  
    public ShireLiberationPopupOperation(List<Reward> rewards, IViewPresenter viewPresenter)
    {
        _rewards = rewards;
        _viewPresenter = viewPresenter;
    }
  
    public override bool PermitTutorial
    {
        get
        {
            return true;
        }
    }
  
    /// <summary>
    /// Priority 1 sorts this ahead of default-priority popups, and it runs without suspending
    /// tutorials.
    /// </summary>
    public override int Priority
    {
        get
        {
            return 1;
        }
    }
  
    public override void Execute(IUIExecutor executor, IPopupFactory popupFactory)
    {
        executor.ShowLiberationRewards(_rewards);
      

        // Sends one loot tracking event per reward, each tagged with the source shire_liberation.
        foreach(Reward reward in _rewards){
            TrackLootData data = _viewPresenter.Tracking.createLootCallForReward(reward);
            data.Source = "shire_liberation";
            data.send(); 
        }
    }
  
    public override void Refresh()
    {
        Finish();
    }
}

public class WorldMapPopupQueue
{
    private List<QueueablePopupOperation> _queue;
    private IUIExecutor _executor;
    private IPopupFactory _popupFactory;
    private TutorialController _tutorialController;
    private bool _running;
    private QueueablePopupOperation _current;
  
    public WorldMapPopupQueue(IUIExecutor executor, IPopupFactory popupFactory, TutorialController tutorialController)
    {
        _executor = executor;
        _popupFactory = popupFactory;
        _tutorialController = tutorialController;
        _running = false;
        _queue = new List<QueueablePopupOperation>();
    }
  
    public void AddPopup(QueueablePopupOperation popupOperation)
    {
        _queue.Add(popupOperation);
        // b minus a sorts in descending order: priorities 0, 1, 0 become 1, 0, 0. List.Sort is not
        // stable, so popups of equal priority may not keep their insertion order.
        _queue.Sort((a, b) => (b.Priority) - (a.Priority));
        TryStartNext();
    }
  
    private void OnOperationFinished()
    {
        _running = false;
        // Tutorials are re-enabled only when nothing else can start, so a chain of popups keeps
        // them off throughout.
        if(!TryStartNext()){
            _tutorialController.Enabled = true;
        }
    }
  
    public void Refresh()
    {
        // Forwards to the running operation, which may finish and start the next; then starts one
        // if none is running, such as after a return to the WorldMap state.
        if(_running)
            _current.Refresh();

        TryStartNext();
    }
  
    private bool TryStartNext()
    {
        // Nothing starts outside the WorldMap state; queued popups wait for a later AddPopup or
        // Refresh.
        if(_executor.IsInState(State.WorldMap) && !_running && _queue.Count > 0){
            _running = true;
            _current = _queue.First();
            _queue.Remove(_current);
            // The finish callback is registered before Execute, so the queue is released whenever
            // the operation calls Finish.
            _current.Register(OnOperationFinished);
            _current.Execute(_executor, _popupFactory);
      
            if(!_current.PermitTutorial){
                _tutorialController.Enabled = false;
                _tutorialController.CancelCurrentTutorial();
            }
            return true;
        }
        return false;
    }
}
