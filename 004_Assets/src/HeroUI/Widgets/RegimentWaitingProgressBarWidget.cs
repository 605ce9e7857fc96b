/*
 * Shows a regiment's waiting progress as a bar fill plus a remaining-time label; Hide has an empty
 * body, so calling it changes nothing.
 */
namespace HeroUI.Widgets
{
    public class RegimentWaitingProgressBarWidget : UIWidget<RegimentWaitingProgressBarWidget>
    {
        public UIProgressBar ProgressBar;
        public UILabel TimeLabel;

        public void Refresh(float progress, int remainingSeconds)
        {
            ProgressBar.value = progress;
            TimeLabel.text = StringUtils.TransformSecondsIntoTimeString(remainingSeconds);
        }

        public void Hide()
        {
        }
    }
}
