using UnityEngine;

namespace HeroUI.Screens.BrigandIsland.Widgets
{
    // The medal screen's entrance: plays its tweens, each after the delay it is given.
    public class BrigandIslandMedalAnimation : MonoBehaviour
    {
        public UITweener[] Sequence;

        public void ShowMedal()
        {
            // All tweens start in the same frame; any stagger comes from each tween's own delay.
            for (int i = 0; i < Sequence.Length; i++)
            {
                Sequence[i].PlayForward();
            }
        }
    }
}
