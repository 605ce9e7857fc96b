/*
 * One stat row made of an icon, title, value and comparison sprite; each part is optional and
 * skipped when null. ShowStat and ShowEmpty both call Show first, which activates the row and its
 * comparison sprite.
 */
using HeroUI.Presenter.Objects;
using UnityEngine;

namespace HeroUI.Widgets
{
    public class ItemStatWidget :
        UIWidget<ItemStatWidget>
    {

        public UISprite Icon;
        public UISprite Comparison;
        public UILabel Title;
        public UILabel Value;

        /// <summary>
        /// This overload uses the stat's full Title, while ItemEquipWidget calls the string
        /// overload with ShortTitle.
        /// </summary>
        public void ShowStat(IStatPresenter stat)
        {
            ShowStat(stat.IconName, stat.StringValue, stat.Title);
        }

        public void ShowStat(string icon, string value, string title)
        {
            Show();
            if (Icon != null)
            {
                Icon.spriteName = icon;
            }

            if (Title != null)
            {
                Title.text = title;
            }

            if (Value != null)
            {
                Value.text = value;
            }
        }

        /// <summary>
        /// Show reactivates the comparison sprite, so it is hidden again here; ShowStat leaves it
        /// visible.
        /// </summary>
        public void ShowEmpty()
        {
            Show();
            if (Icon != null)
            {
                Icon.spriteName = string.Empty;
            }

            if (Title != null)
            {
                Title.text = string.Empty;
            }

            if (Value != null)
            {
                Value.text = string.Empty;
            }

            if (Comparison != null)
            {
                Comparison.gameObject.SetActive(false);
            }
        }

        public void Show()
        {
            gameObject.SetActive(true);
            if (Comparison != null)
            {
                Comparison.gameObject.SetActive(true);
            }
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
