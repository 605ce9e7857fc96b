/*
 * Holds the sprites for one ability slot and toggles its selection visuals. Its click handler
 * passes the stored Ability to OnAbilitySelected, which the owning bar subscribes to.
 */
using UnityEngine;

using BattleLogic.Abilities;

namespace BattleView
{
    public class AbilityIcon : MonoBehaviour
    {
        public int SortingIndex;

        public UISprite Icon;
        public UISprite Border;
        public UISprite Checkmark;
        public UISprite Glow;
        public UISprite Disabled;
        public UISprite Passive;

        public UI2DSpriteAnimation LightningFX;

        public UITweener TweenSelected;

        public IAbility Ability;

        public System.Action<IAbility> OnAbilitySelected;

        public void ShowBorder(bool value)
        {
            Border.gameObject.SetActive(value);

            if (value)
            {
                TweenSelected.PlayForward();
            }
            else
            {
                // Rewinding before disabling leaves the selection tween at its starting pose
                // instead of stopped partway through.
                TweenSelected.ResetToForwardBeginning();
                TweenSelected.enabled = false;
            }
        }

        public void ShowCheckmark(bool value)
        {
            Checkmark.gameObject.SetActive(value);
            // The glow is shown and hidden together with the checkmark.
            Glow.gameObject.SetActive(value);
        }

        public void HandleOnClicked()
        {
            if (OnAbilitySelected != null)
            {
                OnAbilitySelected(this.Ability);
            }
        }
    }
}
