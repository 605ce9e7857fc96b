/*
 * Popup that shows a unit's stack size and level text by activating its game object. Close and
 * OnClose both deactivate it.
 */
using UnityEngine;
using HeroUI.Widgets;

namespace HeroUI.Widgets
{
    public class LevelUpPopupWidget : UIWidget<LevelUpPopupWidget>
    {
		public UILabel StackSizeLabel;
		public UILabel UnitLevelLabel;

		public Transform PortraitPivot;

		public void Show(int stackSize, string levelText)
		{               
			this.UnitLevelLabel.text = levelText;
			this.StackSizeLabel.text = stackSize.ToString();
			this.gameObject.SetActive(true);
		}

		public void Close()
		{
			this.gameObject.SetActive(false);
		}

		public void OnClose()
		{
			this.Close();
		}
    }
}
