/*
 * Shows a localized line with a regiment's current and recovered stack sizes.
 */
using HeroUI.Presenter.Objects;

namespace HeroUI.Widgets
{
    public class RegimentRecoveringInfoTextWidget : UIWidget<RegimentRecoveringInfoTextWidget>
    {
        public UILabel Label;

        private IRegimentPresenter _regiment;

        protected override void OnDestroy()
        {
            base.OnDestroy();
            _regiment = null;
        }

        /// <summary>
        /// The text is computed only here, so it changes only when ShowFor is called again.
        /// </summary>
        public void ShowFor(IRegimentPresenter regiment)
        {
            _regiment = regiment;
            UpdateText();
        }

        public void Hide()
        {
            ClearObservers();
        }

        private void UpdateText()
        {
            // Does nothing until ShowFor has supplied a regiment, and again after OnDestroy clears
            // it.
            if (_regiment == null) {
                return;
            }

            int currentSize = _regiment.CurrentStackSize;
            int recoveredSize = _regiment.RecoveredStackSize;

            string text = LocalizationManager.GetLocalizedStringWithFormat("Barracks_Recovery_Info", currentSize, recoveredSize);

            Label.text = text;
        }
    }
}
