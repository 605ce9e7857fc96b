/*
 * Wraps the Fyber SDK for rewarded video ads as a singleton MonoBehaviour. Init sets up the SDK
 * settings and requesters once; OnEnable and OnDisable attach and detach the SDK callbacks. Those
 * callbacks move a small State machine and invoke a one-shot reward action. A per-timeframe
 * viewing cap is enforced from timestamps stored on the user model: when the cap is reached, a
 * timer is scheduled to announce when the next ad becomes allowed, and user model changes re-run
 * that check. A PlayerPrefs timestamp is written when an ad starts and cleared when it ends, which
 * lets a reward be granted later if the ad's end was never reported.
 */
using FyberPlugin;
using Hero;
using Hero.Models;
using Parsed;

using UnityEngine;

using System.Collections.Generic;

using Hero.Network;
using Alsanor.Services.ErrorAnalytics;

public class VideoAdsService : MonoBehaviour, Hero.Models.IModelObserver, IVideoAdsService {

  /// <summary>
  /// PlayerPrefs key holding the Unix time at which the last ad was started; its presence marks an
  /// ad whose outcome has not yet been handled.
  /// </summary>
  private const string PLAYER_PREFS_AD_FALLBACK_TIMESTAMP_AD_STARTED = "VideoAds.AdFallback.TimestampAdStarted";

  /// <summary>
  /// Key under which the availability timer is scheduled, so rescheduling and OnDisable can cancel
  /// the earlier event.
  /// </summary>
  private const string TIMER_CONTROLLER_UNIQUE_ID = "VideoAdsService.ScheduleNextPlayableAdIfNecessary.Ok time for a joke. What do you call a deer with no eyes? No eye deer.";
  /// <summary>
  /// Compared against AdResult.Message in OnAdFinished; any other message with an OK status is
  /// treated as an error.
  /// </summary>
  private const string RESULT_CLOSE_FINISHED      = "CLOSE_FINISHED";
  private const string RESULT_CLOSE_ABORTED       = "CLOSE_ABORTED";
  private const string RESULT_ERROR               = "ERROR";

  /// <summary>
  /// Key path on the user model whose changes trigger a recheck of the viewing cap.
  /// </summary>
  private const string USER_MODEL_OBSERVER_PATH = "user.videoAds";

  /// <summary>
  /// Minimum seconds between ad start and the fallback check before the fallback reward is granted;
  /// a start at 1000 checked at 1015 gives 15 seconds and no reward.
  /// </summary>
  private const int AD_REWARD_FALLBACK_MIN_SECONDS_PASSED = 20;

  /// <summary>
  /// Set in Awake to the last instance that woke; nothing here clears it.
  /// </summary>
  public static IVideoAdsService Instance { get; private set; }
  /// <summary>
  /// Raised when an ad is loaded, when the cap leaves room, and when the timer that waits out a
  /// capped period fires.
  /// </summary>
  public System.Action OnAdBecameAvailable { get; set; }

  /// <summary>
  /// TooManyImpressionsOnBackend is never passed to SetState; it is only returned by GetState when
  /// the cap is reached.
  /// </summary>
  public enum State
  {
    Idle,
    RefreshingOffers,
    OffersAvailable,
    OffersUnavailable,
    TooManyImpressionsOnBackend,
    AbortedOffer,
    CompletedOffer,
    Error
  }

  // =================================================

  private Settings                  _settings;
  private RewardedVideoRequester    _rewardedVideoRequester;
  private VirtualCurrencyRequester  _virtualCurrencyRequester;
  private Ad                        _videoAd;
  private State                     _state;
  private List<string>              _deviceBlacklist;
  /// <summary>
  /// One-shot reward action, cleared by NotifyRewardCallbackOnce after it runs.
  /// </summary>
  private System.Action             _onReward;
  /// <summary>
  /// Set only at the end of a successful Init; most public methods and the cap check return early
  /// until then.
  /// </summary>
  private bool                      _init;
  private bool                      _wasPaused;

  // =================================================

  private int _fyberNativeExceptionCounter = 0;
  private string _fyberNativeExceptionsMessages = string.Empty;

  private const string APP_ID = "YOUR_FYBER_APP_ID";
  private const string SECURITY_TOKEN = "YOUR_FYBER_SECURITY_TOKEN";
  private const int FYBER_NATIVE_EXCEPTION_AMOUNT_FLUSH = 5;

  private UserModel _userModel;
  private ParsedVideoAdConfig _videoAdConfig;
  private TimerController _timerController;
  private NetworkController _networkController;
  private FeaturesUnlockController _featuresUnlockController;
  private string _currentRegimentId;

  private void Awake(){
    Instance = this;
  }

  private void OnEnable() {

    FyberCallback.AdAvailable                 += OnAdAvailable;
    FyberCallback.AdNotAvailable              += OnAdNotAvailable;
    FyberCallback.RequestFail                 += OnRequestFail;
    FyberCallback.AdStarted                   += OnAdStarted;
    FyberCallback.AdFinished                  += OnAdFinished;
    FyberCallback.NativeError                 += OnNativeError;
    FyberCallback.VirtualCurrencySuccess      += OnCurrencyResponse;
    FyberCallback.VirtualCurrencyError        += OnCurrencyErrorResponse;

    // Rechecks the cap on every enable; before Init this returns at once.
    ScheduleNextPlayableAdIfNecessary();
  }

	private void OnDisable() {

		FyberCallback.AdAvailable                 -= OnAdAvailable;
		FyberCallback.AdNotAvailable              -= OnAdNotAvailable;
		FyberCallback.RequestFail                 -= OnRequestFail;
		FyberCallback.AdStarted                   -= OnAdStarted;
		FyberCallback.AdFinished                  -= OnAdFinished;
	  FyberCallback.NativeError	                -= OnNativeError;
		FyberCallback.VirtualCurrencySuccess      -= OnCurrencyResponse;
		FyberCallback.VirtualCurrencyError        -= OnCurrencyErrorResponse;

	  // The timer controller is only known after Init, hence the null check.
	  if (_timerController != null)
	  {
	    _timerController.UnScheduleEvent(TIMER_CONTROLLER_UNIQUE_ID);
	  }

    UnregisterUserModelObserver();
	}

	// IMPLEMENTATION -------------------------------------

  public void Init(List<string> deviceBlacklist, UserModel userModel, ParsedVideoAdConfig videoAdConfig, TimerController timerController, NetworkController networkController, FeaturesUnlockController featuresUnlockController) {

    // Calls after a successful Init do nothing, while the early returns below leave _init false,
    // so a later call can try again.
    if(_init) {
      return;
    }

    // Without this feature unlocked nothing is set up and the service stays uninitialized.
    if (!featuresUnlockController.IsFeatureUnlocked(FeatureType.RecoveryVideoAds)) {

      DebugLog.AddBreadcrumb("VIDEO ADS : Feature not unlocked");
      DebugLog.Info("VIDEO ADS : Feature not unlocked");
      return;
    }

    if (videoAdConfig == null)
    {
      string errorDescription = "VIDEO ADS : videoAdConfig is null, not initializing";
      Log.Warning(errorDescription, null, null);
      return;
    }

    DebugLog.Debug("VIDEO ADS : INIT");

    // Only the end states trigger SetState's popup and PlayerPrefs cleanup, so Idle just records
    // the state.
    SetState(State.Idle);

    _deviceBlacklist = deviceBlacklist;
    _videoAdConfig = videoAdConfig;
    _timerController = timerController;
    _networkController = networkController;
    _featuresUnlockController = featuresUnlockController;

    // Unregistering from the previous model first stops it from notifying this service after the
    // switch.
    UnregisterUserModelObserver();
    _userModel = userModel;
    RegisterUserModelObserver();

    DebugLog.Debug("VIDEO ADS APP ID: " + APP_ID);
    DebugLog.Debug("VIDEO ADS USER ID: " + Alsanor.Services.SBS.Authentication.GetUserContext().user_id);

    // Settings are created once; if they already exist, Init logs an error and returns without
    // setting _init.
    if(_settings == null) {

      _settings = Fyber

        // App ID can be found on your Fyber's Publisher Account app app page.
        .With(APP_ID)

        // Uniquely identifies a publisher user within the app.
        .WithUserId(Alsanor.Services.SBS.Authentication.GetUserContext().user_id)

        // Security token can be found on your Publisher Account app page.
        .WithSecurityToken(SECURITY_TOKEN)

        .Start()

        // The user is not notified when a reward is made available.
        .NotifyUserOnReward(false)

        // The user is notified when a requester perform rewards.
        .NotifyUserOnCompletion(true);

    } else {
      DebugLog.Error("VIDEO ADS : INITIALISATION FAILED");
      return;
    }

    // The requester pair is created once, and the rewarded video requester is given the virtual
    // currency requester.
    if(_rewardedVideoRequester == null) {

      _virtualCurrencyRequester = VirtualCurrencyRequester.Create();

      _rewardedVideoRequester = RewardedVideoRequester.Create()

        // The user is notified when a requester perform rewards.
        .NotifyUserOnCompletion(true)

        // Request for a rewarded video that consumes a virtual currency
        .WithVirtualCurrencyRequester(_virtualCurrencyRequester);

    }

    _init = true;

    // Both requests start right away; their results arrive through the callbacks attached in
    // OnEnable.
    RefreshOffers();
    RefreshRewardedCurrencies();
  }

  // =================================================

  private void RegisterUserModelObserver(){

    if(_userModel != null) {
      _userModel.RegisterObserver(this);
      _userModel.RegisterObserverForKeyPath(this, USER_MODEL_OBSERVER_PATH);
    }
  }

  // =================================================

  private void UnregisterUserModelObserver(){

    if(_userModel != null) {
      _userModel.UnRegisterObserver(this);
      _userModel.UnRegisterObserverForKeyPath(this, USER_MODEL_OBSERVER_PATH);
    }
  }

  // =================================================

  public void UpdateFyberWithCurrentSbsUser() {

    if(!_init) {
      return;
    }

    // Pushes the current authenticated user id into the existing SDK settings.
    _settings.UpdateUserId(Alsanor.Services.SBS.Authentication.GetUserContext().user_id);
  }

  // =================================================

  public void RefreshOffers(System.Action onReward = null) {

    if(!_init) {
      return;
    }

    DebugLog.Debug("VIDEO ADS : REFRESH OFFERS AND REWARDED CURRENCIES USING DEVICE " + SystemInfo.deviceModel);

    // A null onReward keeps any reward action already stored.
    if(onReward != null) {
      _onReward = onReward;
    }

    // A refresh already in flight is not restarted, though the reward action above has still been
    // updated.
    if(_state == State.RefreshingOffers) {
      return;
    }

    SetState(State.RefreshingOffers);

    // An ad already held is reported again through OnAdAvailable instead of requesting a new one,
    // which moves the state to OffersAvailable.
    if(_videoAd == null) {
      _rewardedVideoRequester.Request();
    } else {
      OnAdAvailable(_videoAd);
    }

    ScheduleNextPlayableAdIfNecessary();
  }

  // =================================================

  public void RefreshRewardedCurrencies() {

    if(!_init) {
      return;
    }

    // Results arrive through OnCurrencyResponse or OnCurrencyErrorResponse.
    _virtualCurrencyRequester.Request();
  }

  // =================================================

  public void ShowAd(string regimentId, System.Action onReward = null) {

    // The regiment id is stored even when no ad is held, and it appears in tracking data and error
    // logs.
    _currentRegimentId = regimentId;

    // Without a loaded ad nothing plays and onReward is not stored.
    if(_videoAd != null) {
      _onReward = onReward;
      // The start time is saved before the ad plays, so GrantAdFailureFallbackRewardIfNecessary
      // can later find an ad whose end was never reported.
      SaveAdFailureFallbackInfoToPlayerPrefs();
      _videoAd.Start();
      // Each loaded ad is started once; another one has to be obtained through RefreshOffers.
      _videoAd = null;
    }
  }

  private void SaveAdFailureFallbackInfoToPlayerPrefs()
  {
    PlayerPrefs.SetInt(PLAYER_PREFS_AD_FALLBACK_TIMESTAMP_AD_STARTED, HeroTime.UtcNowUnix);
  }

  private void DeleteAdFailureFallbackInfoFromPlayerPrefs()
  {
    if (PlayerPrefs.HasKey(PLAYER_PREFS_AD_FALLBACK_TIMESTAMP_AD_STARTED))
    {
      PlayerPrefs.DeleteKey(PLAYER_PREFS_AD_FALLBACK_TIMESTAMP_AD_STARTED);
    }
  }

  /// <summary>
  /// Settles an ad whose end was never reported: if enough time passed since the saved start and a
  /// reward action is still pending, that action runs. Past the init check, the saved timestamp is
  /// deleted in every case, so the fallback is tried only once per started ad.
  /// </summary>
  public void GrantAdFailureFallbackRewardIfNecessary()
  {
    if (!_init || _userModel == null || !_userModel.IsInitialized)
    {
      return;
    }

    if (_featuresUnlockController.IsFeatureUnlocked(FeatureType.VideoAdFallbackReward))
    {
      if (PlayerPrefs.HasKey(PLAYER_PREFS_AD_FALLBACK_TIMESTAMP_AD_STARTED))
      {
        var adStarted = PlayerPrefs.GetInt(PLAYER_PREFS_AD_FALLBACK_TIMESTAMP_AD_STARTED);

        var timeNow = HeroTime.UtcNowUnix;

        // For example, started at 1000 and now 1030 gives 30 seconds, which is at least 20, so the
        // reward runs if one is pending.
        int secondsPassed = timeNow - adStarted;

        // The reward needs a pending action stored by ShowAd or RefreshOffers.
        if (secondsPassed >= AD_REWARD_FALLBACK_MIN_SECONDS_PASSED && _onReward != null)
        {
          SendTrackingData("AdFallbackGrantedReward");
          NotifyRewardCallbackOnce();
        }
      }
    }
    DeleteAdFailureFallbackInfoFromPlayerPrefs();
  }

  // =================================================

  public State GetState() {

    // This is necessary now since the Fyber SDK works offline.
    // We now need to check the maximum is already reached
    // ignoring the connection state

    int[] occurencesInConfigTimeframe = GetSortedVideoOccurencesInConfigTimeframe();
    // The cap is checked first and overrides the stored state: maxOccurences 3 with three
    // timestamps inside the timeframe reports TooManyImpressionsOnBackend whatever _state holds.
    if (occurencesInConfigTimeframe.Length >= _videoAdConfig.maxOccurences)
    {
      return State.TooManyImpressionsOnBackend;
    }

    return _state;
  }

  // =================================================

  private void ScheduleNextPlayableAdIfNecessary()
  {
    // Returns silently until Init has run and the user model holds parsed ad occurrence data.
    if (!_init || _videoAdConfig == null || _userModel == null || !_userModel.IsInitialized ||
      _userModel.ParsedUserSession.user.videoAds == null || _userModel.ParsedUserSession.user.videoAds.occurences == null)
    {
      return;
    }

    var occurencesInConfigTimeframe = GetSortedVideoOccurencesInConfigTimeframe();

    // Below the cap, listeners are told at once that an ad may be shown.
    if (occurencesInConfigTimeframe.Length < _videoAdConfig.maxOccurences)
    {
      if (OnAdBecameAvailable != null)
      {
        OnAdBecameAvailable();
      }
    }
    else if (occurencesInConfigTimeframe.Length > 0)
    {
      // Seconds until the oldest occurrence leaves the window; with timeframe 86400 and the oldest
      // at now minus 86000 this gives 400, and the event is scheduled 401 seconds ahead.
      int allowedInSeconds = _videoAdConfig.timeframe - (HeroTime.UtcNowUnix - occurencesInConfigTimeframe[0]);
      // Any earlier event under the same key is removed, so only one is pending.
      _timerController.UnScheduleEvent(TIMER_CONTROLLER_UNIQUE_ID);
      _timerController.ScheduleEvent(allowedInSeconds + 1, TimerController.ROUND_TO.NEXT_SECOND,
          () =>
          {
            DebugLog.Info("TimerController - ScheduleNextPlayableAdIfNecessary callback");
            if (OnAdBecameAvailable != null)
            {
              OnAdBecameAvailable();
            }
          }, TIMER_CONTROLLER_UNIQUE_ID);
      DebugLog.Info("The next ad (from backend config limitations) is allowed to be played in {0} seconds", allowedInSeconds);
    }
  }

  /// <summary>
  /// Returns the sorted and limited occurences which are in the current config timeframe.
  /// </summary>
  private int[] GetSortedVideoOccurencesInConfigTimeframe()
  {
    if (_videoAdConfig == null || _userModel == null || !_userModel.IsInitialized ||
      _userModel.ParsedUserSession.user.videoAds == null || _userModel.ParsedUserSession.user.videoAds.occurences == null)
    {
      return new int[0];
    }

    // only build local snapshot
    int minTimestamp = HeroTime.UtcNowUnix - _videoAdConfig.timeframe;
    // FindAll returns a new array, so the sort below does not reorder the user model's data.
    var occurencesInConfigTimeframe = System.Array.FindAll(_userModel.ParsedUserSession.user.videoAds.occurences, obj => obj > minTimestamp);

    // Ascending order puts the oldest occurrence at index 0, which
    // ScheduleNextPlayableAdIfNecessary reads to compute the wait.
    System.Array.Sort(occurencesInConfigTimeframe);

    return occurencesInConfigTimeframe;
  }

  // CALLBACKS ------------------------------------------

  private void OnAdAvailable(Ad ad) {

    // Only rewarded-video ads are kept; other formats are ignored.
    if(ad.AdFormat == AdFormat.REWARDED_VIDEO) {

      _videoAd = ad;
      SetState(State.OffersAvailable);

      if (OnAdBecameAvailable != null)
      {
        OnAdBecameAvailable();
      }
    }
  }

  // =================================================

  private void OnAdNotAvailable(AdFormat adFormat) {

    if(adFormat == AdFormat.REWARDED_VIDEO) {
      SetState(State.OffersUnavailable);
    }
  }

  // =================================================

  private void OnRequestFail(RequestError error) {

    // A failed request moves to Error, which also hides the bad-connection popup and clears the
    // fallback timestamp.
    SetState(State.Error);
    SendTrackingData("RequestFailure");

    string errorName = "VideoAdsService.OnRequestFail";
    string errorDescription = "The request to view an ad failed";
    var additionalDataDictionary = new Dictionary<string, object>()
    {
        {"description", error.Description},
        {"regimentId", _currentRegimentId}
    };
    Log.Error(errorName, errorDescription, additionalDataDictionary);

    DebugLog.Debug("VIDEO ADS : REQUEST FAILED {0}", error.Description);
  }

  // =================================================

  private void OnAdStarted(Ad ad) {

    // Music fades out on every ad start and fades back in when the ad finishes.
    Audio.MusicController.Instance.FadeOut();

    if(ad.AdFormat == AdFormat.REWARDED_VIDEO) {
      DebugLog.Debug("VIDEO ADS : VIDEO AD STARTED");
    }

    SendTrackingData("Start");

    // A bad-connection popup is shown while the ad runs; SetState hides it once the ad reaches an
    // end state.
    _networkController.PopupSender.ShowBadConnectionPopup(LocalizationManager.GetLocalizedString("Network_Popup_BadConnection_Title"));
  }

  private void SendTrackingData(string userAction)
  {
    if (!_init)
    {
      return;
    }

    DebugLog.AddBreadcrumb("VideoAdsService sent tracking data \"" + userAction + "\"");

    // The remaining count subtracts one more for the current view; a cap of 5 with 2 occurrences
    // in the window reports 2.
    new Hero.Tracking.TrackVideoRegimentRecoveryData
    {
      AdProviderNetwork = "fyber",
      DailyViewCap = _videoAdConfig.maxOccurences,
      Origin = "recovery",
      Regiment = _currentRegimentId,
      RemainingImpressionAmountTillCapIsReached = _videoAdConfig.maxOccurences - GetSortedVideoOccurencesInConfigTimeframe().Length - 1,
      UserAction = userAction,
      VideoLength = null,
    }.Send();
  }

  // =================================================

  private void OnAdFinished(AdResult result) {

    Audio.MusicController.Instance.FadeIn();

    // Stays Error unless a rewarded-video result with OK status matches one of the close messages.
    string userAction = "Error";

    if(result.AdFormat == AdFormat.REWARDED_VIDEO) {

      DebugLog.Debug("VIDEO ADS : AD FINISHED WITH RESULT {0}", result.Message);

      if(result.Status == AdStatus.OK) {

        switch(result.Message) {

          case RESULT_CLOSE_ABORTED :
            DebugLog.Debug("VIDEO ADS : OnAdFinished : RESULT_CLOSE_ABORTED");
            SetState(State.AbortedOffer);
            userAction = "Cancel";
          break;

          case RESULT_CLOSE_FINISHED :
            DebugLog.Debug("VIDEO ADS : OnAdFinished : RESULT_CLOSE_FINISHED");
            SetState(State.CompletedOffer);
            userAction = "End";
            // A completed view triggers the reward; the currency response can trigger it too, and
            // the one-shot helper keeps it from running twice.
            NotifyRewardCallbackOnce ();
          break;

          default :
            DebugLog.Error("VIDEO ADS : ERROR PLAYING VIDEO - {0}", result.Message);
            SetState(State.Error);
          break;
        }

      } else {
        DebugLog.Error("VIDEO ADS : ERROR PLAYING VIDEO - {0}", result.Message);
        SetState(State.Error);
      }
    }
    // Tracking is sent for every finished ad, including non-rewarded formats, which are reported
    // as Error.
    SendTrackingData(userAction);
  }

  /// <summary>
  /// Runs the pending reward at most once and clears it, so the finished-ad callback, the currency
  /// response and the fallback check together reward once.
  /// </summary>
  private void NotifyRewardCallbackOnce ()
  {
    if (_onReward != null)
    {
      _onReward ();
      _onReward = null;
    }
  }

  // =================================================

  public void OnCurrencyResponse(VirtualCurrencyResponse response) {
    // Only a positive coin delta counts as a reward; a zero delta is ignored.
    if(response.DeltaOfCoins > 0.0) {
      SendTrackingData("CurrencyRewarded");
      var logMessage = StringUtils.SafeFormat(
        "VIDEO ADS : VIRTUAL CURRENCY RESPONSE RECEIVED, AMOUNT CURRENCY = {0}:{1}:{2}",
        response.CurrencyId, response.CurrencyName, response.DeltaOfCoins);
      DebugLog.AddBreadcrumb(logMessage);
      DebugLog.Debug(logMessage);
      NotifyRewardCallbackOnce ();
    }
  }

  // =================================================

  public void OnCurrencyErrorResponse(VirtualCurrencyErrorResponse vcsError) {

    SetState(State.Error);
    SendTrackingData("CurrencyError");

    string errorName = "VideoAdsService.OnCurrencyErrorResponse";
    string errorDescription = "Unable to award currency";
    var additionalDataDictionary = new Dictionary<string, object>()
    {
        {"type", vcsError.Type},
        {"code", vcsError.Code},
        {"message", vcsError.Message},
        {"regimentId", _currentRegimentId}
    };
    Log.Error(errorName, errorDescription, additionalDataDictionary);

    DebugLog.Error("VIDEO ADS : UNABLE TO AWARD CURRENCY - {0} / {1} / {2}", vcsError.Type, vcsError.Code, vcsError.Message);
  }

  // =================================================

  private void SetState(State newState) {

    _state = newState;

    // End states close the bad-connection popup and drop the fallback timestamp, because the ad's
    // outcome is now known.
    if (_state == State.Error || _state == State.AbortedOffer || _state == State.CompletedOffer)
    {
      if (_networkController != null && _networkController.PopupSender != null)
      {
        _networkController.PopupSender.HideBadConnectionPopup();
      }
      DeleteAdFailureFallbackInfoFromPlayerPrefs();
    }
  }

  // =================================================

  private void OnNativeError(string message) {

    DebugLog.Warning("VIDEO ADS : {0} NATIVE EXCEPTIONS OCCURED", _fyberNativeExceptionCounter, _fyberNativeExceptionsMessages);
    SendTrackingData("NativeError");
    // Native SDK errors are handled like other failures: an Error state plus a warning log
    // carrying the message and regiment id.
    SetState(State.Error);

    string errorName = "VideoAdsService.OnNativeError";
    string errorDescription = "A native error occured";
    var additionalDataDictionary = new Dictionary<string, object>()
    {
        {"message", message},
        {"regimentId", _currentRegimentId}
    };
    Log.Warning(errorName, errorDescription, additionalDataDictionary);
  }

  // IMODELOBSERVER -------------------------------------

  public void OnModelReloaded(IModel model){
    // Any reload, or any change on the watched key path, rechecks the cap and may reschedule the
    // timer.
    ScheduleNextPlayableAdIfNecessary();
  }

  public void OnValueChanged(string keyPath, object value){
    ScheduleNextPlayableAdIfNecessary();
  }
}
