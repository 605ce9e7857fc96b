using UnityEngine;

namespace HeroUI.Widgets
{
    // Stands for a daily login reward not told yet: shows the placeholder icon named by its id.
    public class DailyLoginRewardPlaceholderWidget : MonoBehaviour
    {
        public UISprite Icon;

        /// <summary>
        /// The id is used as the sprite name as it stands.
        /// </summary>
        public void Show(string id)
        {
            Icon.spriteName = id;
        }
    }
}
