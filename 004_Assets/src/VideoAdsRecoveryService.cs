/*
 * Shows a rewarded video ad for a regiment and, when the ad service reports success, recovers that
 * regiment if it is still recovering. The regiment id is kept in PlayerPrefs rather than in a
 * field, so it survives across sessions and still reaches the handler when success is reported
 * through RefreshOffers. Init must be called before any other method.
 */
using HeroUI.Presenter.Objects;
using HeroUI.Presenter;
using System.Collections.Generic;
using UnityEngine;
using Alsanor.Tracking;



public class VideoAdsRecoveryService
{
	private IVideoAdsService _videoAdsService;
	private ViewPresenter _viewPresenter;
	private IActionPresenter _actionPresenter;

	public static VideoAdsRecoveryService Instance
	{
		get;
		private set;
	}

	/// <summary>
	/// Each new object replaces the static Instance.
	/// </summary>
	public VideoAdsRecoveryService()
	{
		VideoAdsRecoveryService.Instance = this;
	}

	public void Init(IVideoAdsService videoAdsService, ViewPresenter viewPresenter, IActionPresenter actionPresenter)
	{
		_videoAdsService = videoAdsService;
		_viewPresenter = viewPresenter;
		_actionPresenter = actionPresenter;
	}

	public void ShowAd(string regimentId)
	{
		RegimentId = regimentId;

		Tracking.Track("event", new Dictionary<string, object>(){
			{"stype1","VideoAdsRecoveryService.ShowAd"},
			{"stype2", regimentId},
		});

		_videoAdsService.ShowAd(regimentId, HandleOnVideoAdFinishedSuccessfully);
	}

	public void GrantAdFailureFallbackRewardIfNecessary()
	{
		_videoAdsService.GrantAdFailureFallbackRewardIfNecessary();
	}
	
	public void RefreshVideoAdStateAndQueryRewardCurrencies(bool shouldNotifyUserOnReward)
	{
		Tracking.Track("event", new Dictionary<string, object>(){
			{"stype1","VideoAdsRecoveryService.Refresh"},
			{"stype2", shouldNotifyUserOnReward},
		});

		_videoAdsService.RefreshOffers(HandleOnVideoAdFinishedSuccessfully);
		_videoAdsService.RefreshRewardedCurrencies();
	}

	/// <summary>
	/// Every call is tracked. With no stored id it stops after tracking; otherwise it records
	/// IsRecovering as stype3, recovers only a regiment that is still recovering, and clears the id
	/// so that a repeated callback does nothing.
	/// </summary>
	private void HandleOnVideoAdFinishedSuccessfully()
	{
		var dict = new Dictionary<string, object>(){
			{"stype1","VideoAdsRecoveryService.HandleOnFinish"},
			{"stype2", RegimentId},
		};


		if (string.IsNullOrEmpty(RegimentId))
		{
			Tracking.Track("event", dict);
			return;
		}

		var regiment = _viewPresenter.GetRegiment(RegimentId);

		if (regiment != null)
		{
			dict.Add("stype3", regiment.IsRecovering);
		}

		Tracking.Track("event", dict);


		if (regiment != null && regiment.IsRecovering)
		{
			_actionPresenter.RecoverRegiment(regiment, true);
		}

		RegimentId = string.Empty;
	}

	private string RegimentId
	{
		get { return PlayerPrefs.GetString(NamingConventions.Paths.VideoAdsRegimentPlayerPrefPath, string.Empty); }
		set { PlayerPrefs.SetString(NamingConventions.Paths.VideoAdsRegimentPlayerPrefPath, value); }
	}
}
