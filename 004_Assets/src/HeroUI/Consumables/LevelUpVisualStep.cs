/*
 * Extends the battle view's level-up visual step. On the swap frame it also plays a rank-up sound.
 * When the rank is shown it also writes a new rank text into a second label for the regiment.
 */
using BattleView;
using UnityEngine;

namespace HeroUI.Consumables
{
	public class LevelUpVisualStep : BattleView.LevelUpVisualStep
	{
		UILabel _regimentRankLabel;
		string _regimentRankText;
		AudioClip _rankUpSound;

		public LevelUpVisualStep( 
				Animator levelUpPortraitAnimator, 
				BattleResultsAnimEvent animationEventHelper,
				GameObject levelUpWidget,
				UILabel levelUpWidgetRankLabel,
				string levelUpWidgetRankText,
				string newRarity,
				string newBorderSprite,
				UILabel regimentRankLabel,
				string regimentRankText,
				AudioClip rankUpSound
				) 
			: base(
				levelUpPortraitAnimator, 
				animationEventHelper,
				levelUpWidget,
				levelUpWidgetRankLabel,
				levelUpWidgetRankText,
				newRarity,
				newBorderSprite
				)
		{
			_regimentRankLabel = regimentRankLabel;
			_regimentRankText = regimentRankText;
			_rankUpSound = rankUpSound;
		}

		protected override void OnUnitLevelUpSwapFrame ()
		{
			base.OnUnitLevelUpSwapFrame ();

			// Runs after the base swap-frame work, so the sound follows the base class's handling
			// of that frame.
			NGUITools.PlaySound(_rankUpSound);
		}

		protected override void OnUnitLevelUpShowRank ()
		{
			base.OnUnitLevelUpShowRank ();
			// The regiment label is used without a null check, so the constructor must receive a
			// real label.
			_regimentRankLabel.text = _regimentRankText;
		}
	}
}
