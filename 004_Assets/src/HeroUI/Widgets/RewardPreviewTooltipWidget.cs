/*
 * Tooltip for previewing a reward: the caller sets the text, an optional source category label and
 * a world position, and Hide disposes the widget.
 */
using HeroUI.Tooltips;
using UnityEngine;

namespace HeroUI.Widgets
{
    public class RewardPreviewTooltipWidget : HeroUIWidget, ITooltip
    {
        public UILabel textLabel;
        public UILabel sourceLabel;

        public void SetSource(string category)
        {
            if (string.IsNullOrEmpty(category))
            {
                sourceLabel.gameObject.SetActive(false);
            }
            else
            {
                sourceLabel.gameObject.SetActive(true);
                // The key is built from the category, e.g. "Shop" gives RewardCategory_Shop_title;
                // a null or empty category hides the label instead.
                sourceLabel.text = LocalizationManager.GetLocalizedString(string.Format("RewardCategory_{0}_title", category));
            }
        }

        public void SetText(string text)
        {
            textLabel.text = text;
        }

        public void SetPosition(Vector3 position)
        {
            transform.position = position;
        }

        public void Hide()
        {
            Dispose();
        }
    }
}
