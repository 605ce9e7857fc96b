/*
 * A tab button for one expedition. Show stores the presenter and writes the localized expedition
 * name and its formatted duration. ShowButton and HideButton toggle the button container, and
 * Select swaps the selected and unselected visuals.
 */
using HeroUI.Presenter.Objects;

namespace HeroUI.Widgets
{
    public class ExpeditionButton : HeroUIWidget
    {
        public UnityEngine.GameObject SelectedState;
        public UnityEngine.GameObject UnselectedState;
        public UILabel DurationOnButton;
        public UILabel DurationWithoutButton;
        public UILabel Description;
        public UIButton Button;
        public UnityEngine.GameObject ButtonContainer;

        public IExpeditionPresenter Expedition { get; set; }
        
        public void Show(IExpeditionPresenter expedition)
        {
            Expedition = expedition;
            Description.text = LocalizationManager.GetLocalizedString(NamingConventions.Localization.ExpeditionButtonName(expedition.Id));
            // The duration text is formatted once and written to both labels, so the two always
            // match.
            var durationText = StringUtils.TransformSecondsIntoTimeString(expedition.Duration);
            DurationOnButton.text = durationText;
            DurationWithoutButton.text = durationText;
        }

        public void ShowButton()
        {
            NGUITools.SetActive(ButtonContainer,  true);
        }

        public  void HideButton()
        {
            NGUITools.SetActive(ButtonContainer, false);
        }

        public void Select(bool isSelected)
        {
            SelectedState.SetActive(isSelected);
            UnselectedState.SetActive(!isSelected);
        }
    }
}
