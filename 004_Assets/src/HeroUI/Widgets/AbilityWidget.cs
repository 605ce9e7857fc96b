using UnityEngine;

namespace HeroUI.Widgets
{
    // One ability slot of a regiment: its icon, its name (only the prefab with a name has the label), locked and highlighted.
    public class AbilityWidget : UIWidget<AbilityWidget>
    {
        public UISprite Icon;
        public UILabel Title;
        public GameObject Locked;
        public GameObject Highlight;

        public void ShowAbility(string icon, string title)
        {
            gameObject.SetActive(true);
            Icon.gameObject.SetActive(true);
            Icon.spriteName = icon;
            // Title is unassigned on prefabs with no name label, so every write to it checks for
            // null first.
            if (Title != null)
            {
                Title.text = title;
            }
            // Showing an ability clears the lock but leaves Highlight as it is.
            Locked.SetActive(false);
        }

        // A locked slot that shows no ability.
        public void ShowGenericLocked()
        {
            gameObject.SetActive(true);
            // The icon is hidden, not blanked. ShowAbility turns it back on.
            Icon.gameObject.SetActive(false);
            if (Title != null)
            {
                Title.text = string.Empty;
            }
            Locked.SetActive(true);
        }

        public void ShowLocked(bool locked)
        {
            Locked.SetActive(locked);
        }

        public void ShowHighlight(bool highlight)
        {
            Highlight.SetActive(highlight);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
