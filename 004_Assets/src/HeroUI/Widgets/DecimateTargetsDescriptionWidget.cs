/*
 * Fills a fixed row of icon slots with sprite names, plus an optional title, description and main
 * icon; slots beyond the given names are hidden.
 */
using UnityEngine;

namespace HeroUI.Widgets
{
    public class DecimateTargetsDescriptionWidget : UIWidget<DecimateTargetsDescriptionWidget>
    {
        public UISprite[] Icons;

        public UILabel Title;

        public UILabel Description;
        public UISprite Icon;

        public void SetContent(string title, string description, string[] spriteNames, string iconSprite = null)
        {
            if (Title != null)
            {
                Title.text = title;
            }

            if (Description != null)
            {
                Description.text = description;
            }

            // With 5 slots and names "a" and "", slot 0 shows "a", slot 1 is hidden for the empty
            // name, and slots 2 to 4 are hidden by the second loop.
            for (int i = 0; i < spriteNames.Length; i++)
            {
                ShowDecimateTarget(i, spriteNames[i]);
            }

            for (int i = spriteNames.Length; i < Icons.Length; i++)
            {
                HideDecimateTarget(i);
            }

            // The main icon keeps its sprite when none is given.
            if (iconSprite != null && Icon != null)
            {
                Icon.spriteName = iconSprite;
            }
        }

        private void ShowDecimateTarget(int index, string spriteName)
        {
            // Names past the last slot are dropped, with one warning logged for each.
            if (Icons.Length <= index)
            {
                DebugLog.Warning("Too many decimate targets, can only show {0}", Icons.Length);
                return;
            }

            if (Icons[index] != null)
            {
                if (spriteName != string.Empty)
                {
                    Icons[index].gameObject.SetActive(true);
                    Icons[index].spriteName = spriteName;
                }
                else
                {
                    HideDecimateTarget(index);
                }
            }
        }

        private void HideDecimateTarget(int index)
        {
            Icons[index].gameObject.SetActive(false);
        }
    }
}
