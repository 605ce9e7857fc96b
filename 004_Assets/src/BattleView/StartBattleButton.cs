/*
 * Enables or disables the start button and switches its sprite between green and grey. ShowStart
 * and ShowFull do the same thing, so whichever is called last decides the state.
 */
using UnityEngine;

namespace BattleView
{
	public class StartBattleButton : MonoBehaviour
	{
		public UIButton button;

		public void ShowStart(bool showStart)
		{
			button.isEnabled = showStart;

			if(showStart)
			{
				button.normalSprite = "button_hud_green";
			}
			else
			{
				button.normalSprite = "button_hud_grey";
			}
		}

		public void ShowFull(bool showFull)
		{
			button.isEnabled = showFull;

			if(showFull)
			{
				button.normalSprite = "button_hud_green";
			}
			else
			{
				button.normalSprite = "button_hud_grey";
			}
		}
	}
}
