/*
 * Tooltip widget that shows a single text label. Its position is set in world space, and Hide
 * disposes it through the dispose request from HeroUIWidget.
 */
using HeroUI.Tooltips;
using UnityEngine;

namespace HeroUI.Widgets
{
	public class PlainTextTooltipWidgetDown : HeroUIWidget, ITooltip
	{
		public UILabel textLabel;

		public PlainTextTooltipWidgetDown()
		{
		}

		public void SetText(string text)
		{
			textLabel.text = text;
		}

		public void SetPosition(Vector3 position)
		{
			this.transform.position = position;
		}

		public void Hide()
		{
			Dispose();
		}
	}
}
