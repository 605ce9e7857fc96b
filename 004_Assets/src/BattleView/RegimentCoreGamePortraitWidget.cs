/*
 * In-battle unit portrait. It adds player-side styling, selected and used states, buff icons, a
 * queue for battle info texts created on demand, and a death animation when the stack empties. The
 * inner regiment widget is created by the base class's Show, which must run before these methods
 * use portrait.
 */
using BattleExtension;
using HeroUI.Presenter.Objects;
using UnityEngine;
using HeroUI;
using HeroUI.Widgets;
using BattleInfoText;
using HeroUI.Tooltips;
using BattleView.StackSize;

namespace BattleView
{
	public class RegimentCoreGamePortraitWidget : ARegimentPortraitWidgetWrapper
	{
		public BuffDisplay BuffDisplay;
		public GameObject BITSpawnTransform;

		public UITweener PortraitDiePositionTween;
		public UITweener PortraitDieRotationTween;

		private BITQueue _bitQueue;
		public BITQueue BITQueue
		{
			get
			{
				// The queue is created on first access, so it exists only once something asks for
				// it.
				if(_bitQueue == null){
					_bitQueue = BITSystem.CreateNewQueue();
				}

				return _bitQueue;
			}
		}

		public void SetPlayerIndex(int playerIndex)
		{
			// Any player index above 0 mirrors the portrait horizontally, while index 0 keeps the
			// default orientation. Both background sprites depend on the index.
			if (playerIndex > 0)
			{
				portrait.SetPortraitFlipping(UIBasicSprite.Flip.Horizontally);
			}

			portrait.SetBackgroundSprite(NamingConventions.Assets.UnitPortraitInactiveBackgroundSpriteName(playerIndex), null);
			portrait.SetSelectedBackgroundSprite(NamingConventions.Assets.UnitPortraitActiveBackgroundSpriteName(playerIndex));
		}

		public void ShowAsSelected()
		{
			portrait.Select();
		}

		public void ShowAsDeselected()
		{
			portrait.Deselect();
		}

		public void UpdateStackSize(int stackSize)
		{
			portrait.SetStackSize(stackSize);
			AnimateStackSize(stackSize);

			// When the stack reaches zero or fewer troops, both death tweens start playing
			// forward; nothing in this class plays them back.
			if (stackSize <= 0)
			{
				PortraitDiePositionTween.enabled = true;
				PortraitDiePositionTween.PlayForward();
				PortraitDieRotationTween.enabled = true;
				PortraitDieRotationTween.PlayForward();
			}
		}

		public void StartQueue()
		{
			BITSystem.StartQueue(BITQueue, BITSpawnTransform.transform);
		}

		public void ShowBuff(BuffTypes buff, bool doShow)
		{
			BuffDisplay.ShowBuff(buff, doShow);
		}

		public void HideAllBuffs()
		{
			BuffDisplay.HideAll();
		}

		/// <summary>
		/// Unused and used map to the inner widget's enabled and disabled looks.
		/// </summary>
		public void ShowAsUnused()
		{
			portrait.Enable();
		}

		public void ShowAsUsed()
		{
			portrait.Disable();
		}
	}
}
