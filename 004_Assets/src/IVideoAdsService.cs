/*
 * Rewarded video ad service: Init receives a device blacklist, user model, ad config and several
 * controllers, while ShowAd and RefreshOffers take an optional reward callback defaulting to null.
 */
using Hero.Models;
using Hero.Network;
using Parsed;
using System;
using System.Collections.Generic;

public interface IVideoAdsService
{
	Action OnAdBecameAvailable { get; set; }

	void Init( List<string> deviceBlacklist, UserModel userModel, ParsedVideoAdConfig videoAdConfig, TimerController timerController, NetworkController networkController, FeaturesUnlockController featuresUnlockController );
	void GrantAdFailureFallbackRewardIfNecessary();
	void UpdateFyberWithCurrentSbsUser();
	void RefreshOffers( Action onReward = null );
	void RefreshRewardedCurrencies();
	void ShowAd( string regimentId, Action onReward = null );

	/// <summary>
	/// Returns a nested type of the concrete VideoAdsService class.
	/// </summary>
	VideoAdsService.State GetState();
}
