using System.Collections.Generic;
using HeroUI.Presenter;

public class RewardToken
{
    //constructor - Assign ID
    public RewardToken()
    {
    }

    public RewardToken(string id)
    {
        _ID = id;
    }

    public string _ID;
    public string _LoottableId;
    public int _TimestampCreated;
    public bool _IsUsed;
    public string _Quality;

    /// <summary>
    /// Write-only alias for _IsUsed, used when loading from config.
    /// </summary>
    public bool _Used
    {
       set { _IsUsed = value; }
    }

    public int _Created
    {
       set { _TimestampCreated = value; }
    }

    /// <summary>
    /// Null until LoadTokenFromConfig runs, so RedeemRewards must only be called after loading.
    /// </summary>
    public List<Reward> Rewards { get; private set; }


    /// <summary>
    /// Load and instantiate the token's rewards
    /// </summary>
    public void LoadTokenFromConfig(string id, ParsedRewardToken token, IRewardActionExecutor rewardActionPresenter)
    {
        _ID = id;
        _LoottableId = token.rewardTableId;
        _TimestampCreated = token.created;
        _Quality = token.quality;
        _Used = token.used;

        // A missing rewards array gives an empty list, so Rewards is never null after loading.
        Rewards = new List<Reward>();
        if (token.rewards != null)
        {
            for (int i = 0; i < token.rewards.Length; i++)
            {
                Rewards.Add(new Reward(token.rewards[i], rewardActionPresenter));
            }
        }
    }


    /// <summary>
    /// Mark the token as used && Apply the token's rewards
    /// </summary>
    public void RedeemRewards()
    {
        // The token is marked used before any reward is applied. Rewards that ApplyReward does not
        // handle leave no effect.
        _IsUsed = true;

        //Publish each of the token's rewards
        foreach (var reward in Rewards)
        {
            //Apply reward's reason, e.g. Add Resource
            reward.ApplyReward();
        }
    }
}
