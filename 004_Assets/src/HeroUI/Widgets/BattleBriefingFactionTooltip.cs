/*
 * Tooltip widget that shows a title and a description in two labels. The tooltip manager places it
 * in world space through SetPosition, and Hide disposes the widget instead of only deactivating
 * it.
 */
using HeroUI.Presenter.Objects;
using HeroUI.Tooltips;
using UnityEngine;

namespace HeroUI.Widgets
{
	public class BattleBriefingFactionTooltip : HeroUIWidget, ITooltip
	{
		#region Components
		public UILabel titleLabel;
		public UILabel descriptionLabel;
		#endregion

		public void SetTitle(string title)
		{
			this.titleLabel.text = title;
		}

		public void SetDescription(string description)
		{
			this.descriptionLabel.text = description;
		}

		/// <summary>
		/// Sets the position of the tooltip
		/// </summary>
		/// <param name="position">Position.</param>
		public void SetPosition(Vector3 position)
		{
			transform.position = position;
		}

		#region ITooltip implementation

		public void Hide()
		{
			this.Dispose();
		}

		#endregion
	}
}
