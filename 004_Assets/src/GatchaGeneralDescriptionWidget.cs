/*
 * Shows a reward's subtitle and description in a panel, and always hides the title label. Show
 * activates the panel and Hide deactivates it again.
 */
using HeroUI.Presenter.Objects;
using UnityEngine;

public class GatchaGeneralDescriptionWidget : MonoBehaviour {

    public UILabel TitleLabel;
    public UILabel SubtitleLabel;
    public UILabel DescriptionLabel;

    public virtual void Show(IRewardPresenter reward) {
        gameObject.SetActive(true);

        TitleLabel.gameObject.SetActive(false);

        // An empty subtitle disables the label instead of showing a bare rarity prefix. Otherwise
        // the localized rarity name is put in front of the subtitle, with a space between them.
        if (reward.Subtitle.Length > 0) {
            SubtitleLabel.text = LocalizationManager.GetLocalizedString(NamingConventions.Localization.Rarity(reward.Rarity)) + " " + reward.Subtitle;
            SubtitleLabel.enabled = true;
        } else {
            SubtitleLabel.enabled = false;
        }

        DescriptionLabel.text = reward.Description;

    }

    public void Hide() {
        gameObject.SetActive(false);
    }
}
