/*
 * Tooltip widget whose SetText writes only the title label. SetPosition moves it in world space,
 * and Hide disposes the widget instead of deactivating it.
 */
using HeroUI.Tooltips;
using UnityEngine;

namespace HeroUI.Widgets
{
	public class BattleBriefingLiberationTooltip : HeroUIWidget, ITooltip
	{
		#region Components

		public UILabel titleLabel;
		public UILabel subtitleLabel;
        public UILabel descriptionLabel;

		#endregion

		public void SetText(string text)
		{
			this.titleLabel.text = text;
		}

		/// <summary>
		/// Sets the position of the tooltip
		/// </summary>
		/// <param name="position">Position.</param>
		public void SetPosition(Vector3 position)
		{
			transform.position = position;
		}

		#region ITooltip

		public void Hide()
		{
			this.Dispose();
		}

		#endregion
	}
}
