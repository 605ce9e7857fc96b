/*
 * Keeps reward tokens in a dictionary keyed by token id and lets callers add tokens or look up a
 * shire's unlock token. The class and both lookup methods are marked obsolete. Destroy calls
 * Cleanup and then nulls both dictionaries, so AddToken and GetRedeemedShireLiberationReward must
 * not be called after Destroy.
 */
using System;
using System.Collections.Generic;
using HeroUI.Presenter;

public delegate void TryToRedeemRewardsCallback(bool success);

[Obsolete]
public class RewardTokenController
{
    /// <summary>
    /// RewardTokens from config
    /// </summary>
    private Dictionary<string, RewardToken> _userRewardTokens;

    /// <summary>
    /// Callbacks when a specified server command has returned the redeem
    /// </summary>
    private Dictionary<string, Action<RewardToken>> _callbacksPerToken;

    /// <summary>
    /// Starts as an empty delegate so Cleanup has something to invoke; after the first Cleanup it
    /// is null, and the null check lets Cleanup run again without error.
    /// </summary>
    private Action _cleanServerCommandCallbacks = delegate ()
    {
    };

    private IRewardActionExecutor _rewardActionPresenter;

    public RewardTokenController(IRewardActionExecutor rewardActionPresenter)
    {
        //Initialize all members
        _userRewardTokens = new Dictionary<string, RewardToken>();
        _callbacksPerToken = new Dictionary<string, Action<RewardToken>>();
        _rewardActionPresenter = rewardActionPresenter;
    }

    public void Destroy()
    {
        Cleanup();
        _userRewardTokens = null;

        _callbacksPerToken = null;
    }

    public void Cleanup()
    {
        if (_cleanServerCommandCallbacks != null)
        {
            _cleanServerCommandCallbacks();
        }
        _cleanServerCommandCallbacks = null;
    }


    [Obsolete]
    public RewardToken AddToken(RewardToken token)
    {
        string id = token._ID;
        // If a token with the same id is already stored, the argument is discarded and the stored
        // instance is returned, so callers should keep the return value.
        if (!_userRewardTokens.ContainsKey(id))
        {
            _userRewardTokens.Add(id, token);
        }

        return _userRewardTokens[id];
    }

    [Obsolete]
    public RewardToken GetRedeemedShireLiberationReward(string shireId)
    {
        // Unlock tokens are stored under the shire id plus "_unlock", so shire "north" is looked
        // up as "north_unlock"; a missing key gives null.
        string key = shireId + "_unlock";
        if (_userRewardTokens.ContainsKey(key))
        {
            return _userRewardTokens[key];
        }

        return null;
    }
}
