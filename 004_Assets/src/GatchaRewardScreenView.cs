/*
 * Runs the reward reveal screen for a chest opening. Init fades in the background and starts a
 * timed wait, SetChestType loads the chest model asynchronously and supplies AnimationTrigger, and
 * RevealReward supplies the rewards and builds their widgets. The chest opens only after the wait
 * ends, or a skip cuts it short, and both the trigger and the rewards exist, so SetChestType and
 * RevealReward may arrive in either order after Init. Once the chest is open, a coroutine lights
 * each reward widget's particles in turn. The _skipped flag is shared by every timed wait, and
 * button taps go to the owner through the Action fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using HeroUI.Presenter.Objects;
using HeroUI.Rewards;
using HeroUI.Widgets;
using UnityEngine;

public class GatchaRewardScreenView : MonoBehaviour
{
	private ScreenServices _services => ScreenServices.Instance;

    private List<Reward> _rewards;
	private List<BattleRewardWidget> _rewardWidgets;
	/// <summary>
	/// Set only by SkipAnimation when a trigger exists; every skippable wait polls it and ends
	/// early once it is true.
	/// </summary>
	private bool _skipped;
	/// <summary>
	/// First label slot used for the rewards, as returned by
	/// MultiGatchaRewardAnimation.ConfigureAmount; reward i goes to label i plus this value.
	/// </summary>
	private int _startingIndex;
    private RewardScreen _rewardScreen;
    /// <summary>
    /// Handle of the running particle sequence, kept so a new reveal or OnDestroy can stop it.
    /// </summary>
    private Coroutine _chestParticleCoroutine;

    public UnityEngine.Transform[] MultipleRewardPivot;
    public UILabel[] MultipleRewardLabel;
    public UnityEngine.Transform ChestRigPivot;
    public GatchaTriggerRewardAnim AnimationTrigger;
	public bool SkippedAnimation => _skipped;
	public HeroUI.Widgets.Chest3DWidget ChestWidget;
	public List<GameObject> Rarities;
	public GatchaGeneralDescriptionWidget GeneralDescriptionWidget;
	public GatchaItemDescriptionWidget ItemDescriptionWidget;
	public UILabel Quality;

	public UIButton ReturnButton;
	public HeroUI.Widgets.ButtonWithCostWidget OneMoreButtonMultiple;

	public Action OnCloseButtonClicked;
	public Action OnOneMoreButtonClicked;
	public Action OnMapRewardReveal;
	public Action OnShouldDeactivateWorldMapCamera;

	public UIButton SkipButton;
	public UIWidget BackgroundWidget;
	public float FadeBackGroundTime = 1.0f;
	public float WaitSecondsToOpen = 2.5f;
	public GatchaFullScreenFlash FullScreenFlash;
	public GatchaRewardAnimation MultiGatchaRewardAnimation;

	/// <summary>
	/// With isReentry the fade time is zero, so the fade coroutine runs through inside this call:
	/// the alpha becomes 1 and the world map camera callback fires before Init returns.
	/// </summary>
	public void Init(RewardScreen rewardScreen, bool isReentry)
	{
        _rewardScreen = rewardScreen;
		OneMoreButtonMultiple.gameObject.SetActive(false);

		// The trigger stays null until SetChestType's load completes, so it is reset here only
		// when a chest is already present.
		if (AnimationTrigger != null)
		{
			AnimationTrigger.ResetSequence();
		}

		BackgroundWidget.alpha = 0;
		FadeBackground(isReentry ? 0 : FadeBackGroundTime);
		// Runs alongside the fade; it waits WaitSecondsToOpen, then waits for both the trigger and
		// the rewards.
		StartCoroutine(OpenChestDelayed());

		_skipped = false;

		// Clearing the tween target and destroying any TweenColor keeps the button from running a
		// color tween.
		if (SkipButton != null)
		{
			SkipButton.tweenTarget = null;
			var colorTween = SkipButton.GetComponent<TweenColor>();
			if (colorTween != null)
			{
				UnityEngine.Object.Destroy(colorTween);
			}
			// Only the first tap while not skipped calls SkipAnimation; later taps only log.
			SkipButton.onClick.Add(new EventDelegate(() =>
			{
				if (!_skipped)
				{
					SkipAnimation();
				}

				DebugLog.Info("Skip the animation!");
			}));
		}
	}

	protected void OnDestroy()
	{
		CancelParticleCoroutine();
	}

    /// <summary>
    /// When oneMoreCost is non-null, shopItem must be non-null too, because its Id picks the button
    /// text. The chest rarity comes from the first Item or RegimentUpgrade reward.
    /// </summary>
    public void RevealReward(List<Reward> rewards, IShopItemPresenter shopItem = null, ICostPresenter oneMoreCost = null)
    {
        // Without this, a previous reveal's particle sequence would keep running over the old
        // widget list.
        CancelParticleCoroutine();
        _rewards = rewards;
		ChestWidget.SetRarity(GetRewardRarityWithoutBase());

		_startingIndex = MultiGatchaRewardAnimation.ConfigureAmount(rewards.Count);
        _rewardWidgets = _rewardScreen.CreateRewardWidgets(rewards, _startingIndex);

		foreach (var rewardWidget in _rewardWidgets)
		{
			rewardWidget.Show();
			rewardWidget.HideCracks();
		}

		HandleOnMapRewardReveal();

		if (oneMoreCost != null)
		{
			OneMoreButtonMultiple.gameObject.SetActive(true);
			OneMoreButtonMultiple.Label.text = LocalizationManager
				.GetLocalizedString(NamingConventions.Localization.GatchaBuyMoreButton(shopItem.Id));
			OneMoreButtonMultiple.Init(_services.NetworkStatus, new ButtonWithCostWidgetDisplayOptions());
			OneMoreButtonMultiple.SetCostPresenter(oneMoreCost);
		}
	}

    /// <summary>
    /// Works whether or not a sequence is running, and always leaves the handle null.
    /// </summary>
    private void CancelParticleCoroutine()
    {
        if (_chestParticleCoroutine != null)
        {
            StopCoroutine(_chestParticleCoroutine);
        }

        _chestParticleCoroutine = null;
    }

	/// <summary>
	/// If AnimationTrigger is still null, _skipped stays false, so the waits keep running and a
	/// later tap can skip again.
	/// </summary>
	public void SkipAnimation()
	{
		if (AnimationTrigger != null)
		{
			AnimationTrigger.Skip();
			_skipped = true;
		}

		if (BackgroundWidget != null)
		{
			BackgroundWidget.alpha = 1;
		}
	}

	private Coroutine FadeBackground(float time)
	{
		return StartCoroutine(FadeBackgroundEnum(time));
	}

	/// <summary>
	/// Alpha rises linearly with elapsed time: with time 1.0, at 0.25 seconds alpha is 0.25. When
	/// time is 0 the loop body never runs. After the fade, the coroutine waits for SetChestType to
	/// supply the trigger and then activates and starts it.
	/// </summary>
	private IEnumerator FadeBackgroundEnum(float time)
	{
		var start = Time.time;
		while(Time.time < start + time)
		{
			if (time > 0)
			{
				BackgroundWidget.alpha = (Time.time - start) / time;
			}

			yield return null;
		}

		BackgroundWidget.alpha = 1;

		DisableWorldMapCamera();

		while (AnimationTrigger == null)
		{
			yield return new WaitForEndOfFrame();
		}

		if (AnimationTrigger != null)
		{
			AnimationTrigger.gameObject.SetActive(true);
			AnimationTrigger.StartAnimation();
		}
	}

	private Coroutine WaitSkipableTime(float time)
	{
		return StartCoroutine(WaitSkipableTimeEnum(time));
	}

	/// <summary>
	/// Ends after time seconds, or on the first frame that finds _skipped true; callers yield on
	/// the returned Coroutine.
	/// </summary>
	private IEnumerator WaitSkipableTimeEnum(float time)
	{
		var start = Time.time;
		while(!_skipped && Time.time < start + time)
		{
			yield return null;
		}
	}

	/// <summary>
	/// The sequence is reset again before opening because the trigger may have been set up after
	/// Init's reset ran.
	/// </summary>
	private IEnumerator OpenChestDelayed()
	{
		yield return WaitSkipableTime(WaitSecondsToOpen);

		while (AnimationTrigger == null || _rewards == null)
		{
			yield return null;
		}

		if (AnimationTrigger != null)
		{
			AnimationTrigger.ResetSequence();
			AnimationTrigger.Open();
		}

        _chestParticleCoroutine = StartCoroutine(SyncChestParticles());
    }

	/// <summary>
	/// With three widgets, the particles show at about 0.6, 1.2 and 1.8 seconds after opening;
	/// after a skip, each wait ends at once. The bound is checked again after each wait because the
	/// list is read again after the yield.
	/// </summary>
	private IEnumerator SyncChestParticles()
    {
		for (var i = 0; i < _rewardWidgets.Count; i++)
        {
			yield return WaitSkipableTime(0.6f);

			if (i >= _rewardWidgets.Count)
            {
                break;
            }
            _rewardWidgets[i].ShowParticleEffect();
        }
    }

    /// <summary>
    /// Returns 0 for reward types other than Item and RegimentUpgrade. An item with RarityLevel 3
    /// gives 2.
    /// </summary>
    private int GetRewardRarityWithoutBase(Reward reward)
    {
        var rarity = 0;
        switch (reward.RewardType)
        {
            case RewardType.Item:
                var item = _services.ViewPresenter.GetRewardItem(reward.Id);
                rarity = item.RarityLevel - 1;
                break;
            case RewardType.RegimentUpgrade:
                var upgrade = _services.ViewPresenter.GetUpgrade(reward.Id);
                rarity = NamingConventions.MetaGameConstants.GetRarityIndex(upgrade.Quality);
                break;
        }

        return rarity;
    }

	/// <summary>
	/// Returns 0 when no reward is an Item or RegimentUpgrade. _rewards must already be set.
	/// </summary>
	private int GetRewardRarityWithoutBase()
    {
        var rarity = 0;

		var reward = _rewards
                    .FirstOrDefault(_ => _.RewardType == RewardType.Item || _.RewardType == RewardType.RegimentUpgrade);

		if (reward != null)
        {
            rarity = GetRewardRarityWithoutBase(reward);
        }

        return rarity;
    }
	

	/// <summary>
	/// Example: with _startingIndex 2, three rewards and four labels, rewards 0 and 1 fill labels 2
	/// and 3, and reward 2 gets no label.
	/// </summary>
	private void HandleOnMapRewardReveal()
	{
		for (var i = 0; i < _rewards.Count; i++)
		{
			if (i + _startingIndex < MultipleRewardLabel.Length)
			{
				ShowReward(MultipleRewardLabel[i + _startingIndex], _rewards[i]);
			}
		}
	}

	private void ShowReward(UILabel label, Reward reward)
	{
		var presenter = new RewardPresenter(reward, _services.ViewPresenter);

		label.text = presenter.Title;
		label.color = NGUIMath.IntToColor(NamingConventions.Assets.RarityColorCode(presenter.Rarity));
	}

	public void DisableWorldMapCamera()
	{
		if (OnShouldDeactivateWorldMapCamera != null)
		{
			OnShouldDeactivateWorldMapCamera();
		}
	}

	public void HandleCloseButtonTap()
	{
		if (OnCloseButtonClicked != null)
		{
			OnCloseButtonClicked();
		}
	}

	public void HandleOneMoreButtonTap()
	{
		if (OnOneMoreButtonClicked != null)
		{
			OnOneMoreButtonClicked();
		}
	}

	/// <summary>
	/// Destroy takes effect only at the end of the frame, so DetachChildren removes the old chests
	/// from the pivot right away.
	/// </summary>
	public void SetChestType(string shopItemArtPackage)
	{
		foreach (UnityEngine.Transform child in ChestRigPivot)
		{
			UnityEngine.Object.Destroy(child.gameObject);
		}
		ChestRigPivot.DetachChildren();

		var asset = NamingConventions.Assets.RewardChestAsset(shopItemArtPackage);

		ResourcesManager.Instance.LoadAsync<GameObject>(asset, chestPrefab =>
		{
			var chest = GameObject.Instantiate(chestPrefab);

			// Setting transform.parent keeps the world position, so the prefab's local position
			// and scale are saved first and then restored relative to the pivot.
			var position = chest.transform.localPosition;
			var scale = chest.transform.localScale;

			chest.transform.parent = ChestRigPivot;
			chest.transform.localPosition = position;
			chest.transform.localScale = scale;

			// The prefab must carry a GatchaTriggerRewardAnim. It stays inactive until
			// FadeBackgroundEnum activates and starts it.
			AnimationTrigger = chest.GetComponent<GatchaTriggerRewardAnim>();
			AnimationTrigger.FullScreenFlashAnimation = FullScreenFlash;
			AnimationTrigger.MultiGatchaRewardAnimation = MultiGatchaRewardAnimation;
			AnimationTrigger.gameObject.SetActive(false);
		});
	}
}
