/*
 * Animates an XP bar and its text from a before state to an after state over a set time, as one
 * step in a visual step sequence. ExecuteInternal starts the coroutine on the given MonoBehaviour.
 * The coroutine sets the preview slider to the target at once, then eases the main slider and the
 * label toward it each frame. It calls Finish when the time is up, which lets the next step run.
 */
using BattleView;
using System.Collections;
using UnityEngine;

namespace HeroUI.Consumables
{
    public class AnimateXpVisualStep : VisualStep
    {
        private MonoBehaviour _gameObjectToRunCoroutinesOn;
        private UISlider _slider;
        private UISlider _previewSlider;
        private UILabel _textLabel;
        private int _xpBefore;
        private int _xpAfter;
        private int _xpForNextLevel;
        private bool _isMaxLevel;
        private float _progressBefore;
        private float _progressAfter;
        private float _duration;

        public AnimateXpVisualStep(MonoBehaviour gameObjectToRunCoroutinesOn, UISlider slider, UISlider previewSlider, UILabel textLabel, bool isMaxLevel, int xpBefore, int xpAfter, int xpForNextLevel, float progressBefore, float progressAfter, float duration)
            : base(null)
        {
            _gameObjectToRunCoroutinesOn = gameObjectToRunCoroutinesOn;
            _slider = slider;
            _previewSlider = previewSlider;
            _textLabel = textLabel;
            _xpBefore = xpBefore;
            _xpAfter = xpAfter;
            _xpForNextLevel = xpForNextLevel;
            _isMaxLevel = isMaxLevel;
            _progressBefore = progressBefore;
            _progressAfter = progressAfter;
            _duration = duration;
        }

        /// <summary>
        /// SmoothStep clamps its input, so on the last frame, when elapsed passes _duration, both
        /// values land exactly on the after values. For example, with duration 0.5 and XP going
        /// from 100 to 200, an elapsed time of 0.25 gives t = 0.5 and shows 150. If _duration is
        /// zero or less, the loop is skipped and Finish runs without the label or main slider being
        /// updated.
        /// </summary>
        private IEnumerator InterpolateXp()
        {
            var elapsed = 0f;
            _previewSlider.value = _progressAfter;

            while (elapsed < _duration)
            {
                elapsed += Time.deltaTime;

                // The cast to int truncates, so the shown XP can trail the eased value by up to
                // one point.
                var interpTotalXp = (int)Mathf.Lerp(_xpBefore, _xpAfter, Mathf.SmoothStep(0, 1, elapsed / _duration));
                var percentage = Mathf.Lerp(_progressBefore, _progressAfter, Mathf.SmoothStep(0, 1, elapsed / _duration));

                _textLabel.text = StringUtils.FormatRegimentXpForProgressBar(interpTotalXp, _xpForNextLevel, _isMaxLevel, new StringUtils.FormatRegimentXpForProgressBarDisplayOptions());
                _slider.value = percentage;

                yield return new WaitForEndOfFrame();
            }
            Finish();
        }

        protected override void ExecuteInternal()
        {
            _gameObjectToRunCoroutinesOn.StartCoroutine(InterpolateXp());
        }
    }
}
