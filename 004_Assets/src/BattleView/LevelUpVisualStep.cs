/*
 * Plays one regiment's level-up sequence on its results portrait as a visual step. ExecuteInternal
 * hooks five handlers into the portrait's BattleResultsAnimEvent and then starts the animator. As
 * the animation reaches each event, the matching handler shows particles, swaps the border to the
 * new rarity and frame, fades the rank out, or shows the rank widget with the new rank text. The
 * last handler hides the widget and calls Finish, and it is the only place that does, so the step
 * sequence waits for the whole animation.
 */
using UnityEngine;

namespace BattleView{
public class LevelUpVisualStep : VisualStep
{ 
	Animator _levelUpPortraitAnimator;
	BattleResultsAnimEvent _animationEventHelper;

	GameObject _levelUpWidget;
	UILabel _levelUpWidgetRankLabel;
	string _levelUpWidgetRankText;
	string _newRarity;
	string _newBorderSprite;
	
	public LevelUpVisualStep(
		Animator levelUpPortraitAnimator, 
		BattleResultsAnimEvent animationEventHelper, 
		GameObject levelUpWidget, 
		UILabel levelUpWidgetRankLabel, 
		string levelUpWidgetRankText, 
		string newRarity, 
		string newBorderSprite) : base(null){
		_levelUpPortraitAnimator = levelUpPortraitAnimator;
		_animationEventHelper = animationEventHelper;
		_levelUpWidget = levelUpWidget;
		_levelUpWidgetRankLabel = levelUpWidgetRankLabel;
		_levelUpWidgetRankText = levelUpWidgetRankText;
		_newRarity = newRarity;
		_newBorderSprite = newBorderSprite;
	}

	/// <summary>
	/// Handlers are assigned before the animator flag is set, so the first event already finds
	/// them. Each assignment replaces the helper's previous callback rather than adding to it.
	/// </summary>
	protected override void ExecuteInternal(){
		_animationEventHelper.OnUnitLevelUpParticleCallback = OnUnitLevelUpParticle;
		_animationEventHelper.OnUnitLevelUpSwapFrameCallback = OnUnitLevelUpSwapFrame;
		_animationEventHelper.OnUnitLevelUpAlphaRankCallback = OnUnitLevelUpAlphaRank;
		_animationEventHelper.OnUnitLevelUpShowRankCallback = OnUnitLevelUpShowRank;
		_animationEventHelper.OnUnitLevelUpFinishCallback = OnUnitLevelUpFinish;
		_levelUpPortraitAnimator.SetBool ("PortraitScaleUp", true);
	}

	protected virtual void OnUnitLevelUpParticle()
	{
		_animationEventHelper.PortraitParticle.gameObject.SetActive(true);
		_animationEventHelper.PortraitParticle.Play();
	}

	protected virtual void OnUnitLevelUpSwapFrame()
	{
		_animationEventHelper.Portrait.ChangeBorder(_newRarity, _newBorderSprite);
	}

	protected virtual void OnUnitLevelUpAlphaRank()
	{
		_animationEventHelper.RankReverse.PlayReverse();
	}

	protected virtual void OnUnitLevelUpShowRank()
	{
		_levelUpWidget.SetActive(true);
		_animationEventHelper.RankReverse.PlayForward();
		_levelUpWidgetRankLabel.text = _levelUpWidgetRankText;
	}

	protected virtual void OnUnitLevelUpFinish()
	{
		_levelUpWidget.SetActive(false);
		Finish();
	}
}
}
