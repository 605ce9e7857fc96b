using HeroUI.Presenter.Objects;

namespace HeroUI.Widgets
{
    // Shown while something is under way (forging, training); with a waiting time it also fills a bar with its progress.
    public class WaitingProgressWidget : HeroUIWidget
    {
        public UIProgressBar ProgressBar;

        private IWaitingTimePresenter _waiting;

        public void ShowWaiting(IWaitingTimePresenter waiting)
        {
            _waiting = waiting;
            gameObject.SetActive(true);
            if (ProgressBar != null)
            {
                ProgressBar.gameObject.SetActive(waiting != null);
            }
            UpdateProgress();
        }

        public void HideWaiting()
        {
            _waiting = null;
            gameObject.SetActive(false);
        }

        void Update()
        {
            UpdateProgress();
        }

        private void UpdateProgress()
        {
            if (_waiting != null && ProgressBar != null)
            {
                ProgressBar.value = _waiting.ProgressPercentage(HeroTime.UtcNowUnixFractionalSeconds);
            }
        }
    }
}
