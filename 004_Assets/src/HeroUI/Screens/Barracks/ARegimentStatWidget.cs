/*
 * Fills one stat row in the barracks screen and animates it. The row shows a stat's change, title,
 * description and icon, plus a colored up or down triangle chosen from a comparison result.
 * SetContent(IStatPresenter) turns the stat into a signed text and passes it to the string
 * overload. That overload writes into whichever labels are assigned and then sets the triangle.
 * The Animator, TweenColor and UIWidget components are looked up on first use and cached in
 * private fields. ShowStatColor colors whatever text Value holds at the time, so it belongs after
 * SetContent.
 */
using System.Collections;
using System.Linq;
using HeroUI.Presenter.Objects;
using UnityEngine;

namespace HeroUI.Screens.Barracks
{
    public abstract class ARegimentStatWidget : HeroUIWidget
    {
        public enum BenefitValue
        {
            Positive,
            Neutral,
            Negative,
        }

        /// <summary>
        /// Played by ShowFlash. Its transform is also exposed as CenterTransform, which, unlike the
        /// other members, does not null-check it.
        /// </summary>
        public UITweener FlashTween;
        /// <summary>
        /// This and the labels and icon below are optional. Each is null-checked before it is
        /// written, so a prefab can leave any of them out.
        /// </summary>
        public UISprite CompareTriangle;
        public UILabel Value;
        public UISprite Icon;
        public UILabel Title;
        public UILabel Description;

        private Animator _animator;
        // Color Tween component contained in the Value label.
        private TweenColor _colorTween;
        private UIWidget _widget;

        /// <summary>
        /// Looks up the Animator on this GameObject and caches it. If none is found, the field
        /// stays null and the lookup repeats on the next access, and the animation methods call it
        /// without a null check.
        /// </summary>
        private Animator animator
        {
            get
            {
                if (_animator == null)
                {
                    _animator = this.gameObject.GetComponent<Animator>();
                }
                return _animator;
            }
        }

        /// <summary>
        /// The TweenColor is looked up on Value's GameObject, not on this one, so Value must be
        /// assigned before the first access. A null result makes ShowStatColor fall back to text
        /// markup.
        /// </summary>
        private TweenColor colorTween
        {
            get
            {
                if (_colorTween == null)
                {
                    _colorTween = Value.gameObject.GetComponent<TweenColor>();
                }
                return _colorTween;
            }
        }

        /// <summary>
        /// The width and pivot setters go through this cached UIWidget on the same GameObject.
        /// </summary>
        private UIWidget widget
        {
            get
            {
                if (_widget == null)
                {
                    _widget = this.gameObject.GetComponent<UIWidget>();
                }
                return _widget;
            }
        }

        public Transform CenterTransform { get { return FlashTween.transform; } }

        #region Public

        public void SetContent(IStatPresenter stat)
        {
            // The change since the previous value is shown with a leading plus sign. For example,
            // Value 12 and PrevValue 9 give "+3", or "+3%" for a percentage stat.
            int diff = stat.Value - stat.PrevValue;
            var value = "+" + diff;
            if (stat.IsPercentage)
            {
                value = value + "%";
            }
            SetContent(value, stat.ShortTitle, stat.Description, stat.IconName, stat.Comparision);
        }

        public void SetContent(string value, string title, string description, string spriteName, ComparisionType benefit)
        {
            if (Value != null)
            {
                Value.text = value;
            }

            if (Title != null)
            {
                Title.text = title;
            }

            if (Description != null)
            {
                Description.text = description;
            }

            if (Icon != null)
            {
                Icon.spriteName = spriteName;
            }

            // Runs even when every label is missing, so the triangle still follows the comparison.
            SetCompareTriangle(benefit);
        }

        public void SetWidgetWidth(int newWidth)
        {
            widget.width = newWidth;
        }

        public void SetWidgetPivot(UIWidget.Pivot newPivot)
        {
            widget.pivot = newPivot;
        }

        /// <summary>
        /// Temporary workaround to keep the code working while we dont have the right animations in the gui.
        /// This is risky because the Coroutine versus the Animator itself.
        /// </summary>
        private IEnumerator disable_jitter()
        {
            // Waits until the current frame has finished, then clears the Jitter parameter that
            // ShowStatUpdatedAnimation set.
            yield return new WaitForEndOfFrame();
            animator.SetBool("Jitter", false);
        }

        /// <summary>
        /// Temporary workaround to keep the code working while we dont have the right animations in the gui.
        /// This is risky because the Coroutine versus the Animator itself.
        /// </summary>
        private IEnumerator disable_scale()
        {
            yield return new WaitForEndOfFrame();
            animator.SetBool("Scale", false);
        }

        public void ShowStatUpdatedAnimation()
        {
            animator.SetTrigger("Jitter");
            // A coroutine cannot start on an inactive object. In that case the trigger is set but
            // nothing resets it here.
            if (gameObject.activeSelf && gameObject.activeInHierarchy)
            {
                StartCoroutine(disable_jitter());
            }
        }

        public void ShowStatDiffAnimation()
        {
            // Same pattern as ShowStatUpdatedAnimation, but for the Scale parameter, which
            // disable_scale resets one frame later.
            animator.SetTrigger("Scale");
            if (gameObject.activeSelf && gameObject.activeInHierarchy)
            {
                StartCoroutine(disable_scale());
            }
        }

        private void SetCompareTriangle(ComparisionType benefit)
        {
            if (CompareTriangle == null)
            {
                return;
            }
            // Negative shows the triangle flipped and red. Positive shows it upright and green.
            // Neutral and any other value hide it.
            switch (benefit)
            {
                case ComparisionType.Negative:
                    CompareTriangle.cachedGameObject.SetActive(true);
                    CompareTriangle.flip = UIBasicSprite.Flip.Vertically;
                    CompareTriangle.color = new Color(0.8352941f, 0.105882354f, 0.105882354f);
                    break;
                case ComparisionType.Positive:
                    CompareTriangle.cachedGameObject.SetActive(true);
                    CompareTriangle.flip = UIBasicSprite.Flip.Nothing;
                    CompareTriangle.color = new Color(0.0f, 0.627451f, 0.078431375f);
                    break;
                case ComparisionType.Neutral:
                default:
                    CompareTriangle.cachedGameObject.SetActive(false);

                    break;
            }
        }

        public void HideCompareTriangle()
        {
            if (CompareTriangle != null)
            {
                CompareTriangle.cachedGameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Animates the color when Value carries a TweenColor. Otherwise it bakes the color into
        /// the label text.
        /// </summary>
        public void ShowStatColor(Color color)
        {
            if (colorTween == null)
            {
                ShowStatColorUnanimated(color);
            }
            else
            {
                ShowStatColorAnimated(color);
            }
        }

        private void ShowStatColorUnanimated(Color color)
        {
            // Channels are scaled to 0..255 and truncated. For example, color (1, 0.5, 0) gives
            // 255, 127, 0 and the tag "FF7F00".
            string colorTag = RGBToHex((int)(color.r * 255f), (int)(color.g * 255f), (int)(color.b * 255f));
            if (Value != null)
            {
                // Wraps the current text in NGUI color markup. Calling this twice nests two tags
                // around the text.
                Value.text = string.Format("[{0}]{1}[-]", colorTag, Value.text);
            }
        }

        private void ShowStatColorAnimated(Color color)
        {
            // The tween is reset first so it replays from its start. It then runs from the label's
            // current color to the requested one.
            colorTween.ResetToBeginning();
            if (Value != null)
            {
                colorTween.@from = Value.color;
            }
            else
            {
                // Fallback start color used when Value is not assigned.
                colorTween.@from = new Color(0.24705882f, 0.22352941f, 0.20392157f);
            }
            colorTween.to = color;
            colorTween.enabled = true;
        }

        private string RGBToHex(int r, int g, int b)
        {
            return RGBComponentToHex(r) + RGBComponentToHex(g) + RGBComponentToHex(b);
        }

        private string RGBComponentToHex(int rgbValue)
        {
            // "X2" gives at least two uppercase hex digits: 10 becomes "0A" and 255 becomes "FF".
            return rgbValue.ToString("X2");
        }

        public void ShowFlash()
        {
            if (FlashTween != null)
            {
                // Rewinds the flash so repeated calls replay it from the beginning instead of
                // continuing a finished tween.
                FlashTween.ResetToForwardBeginning();
                FlashTween.PlayForward();
            }
        }

        #endregion

    }
}
