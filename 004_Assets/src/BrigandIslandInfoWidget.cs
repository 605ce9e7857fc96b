/*
 * Fills in the three medal rows of a level's info panel from the level's medal count. The rows
 * work as thresholds: bronze needs a count above 0, silver above 1 and gold above 2, so a count of
 * 2 shows bronze and silver as completed and gold as incomplete. An earned tier gets a fully
 * opaque icon, the complete colour and the shared completed text. An unearned tier gets a
 * half-transparent icon, the uncompleted colour and its own tier text.
 */
using UnityEngine;

using HeroUI.Presenter.Objects;

public class BrigandIslandInfoWidget : MonoBehaviour
{
    /// <summary>
    /// Text shown for every earned tier, looked up through the localization manager.
    /// </summary>
    public const string COMPLETED_LOCALE = "BrigandIsland_Open_MedalCompleted";

    public Color UncompletedColor;
    public Color CompleteColor;
    public UISprite Bronze_Medal;
    public UISprite Silver_Medal;
    public UISprite Gold_Medal;

    public UILabel Bronze_Text;
    public UILabel Silver_Text;
    public UILabel Gold_Text;


    /// <summary>
    /// Whether each tier's label is assigned decides whether that tier is updated at all.
    /// </summary>
    public void UpdateWidget(IPVSELevelPresenter level)
    {
        if (Bronze_Text != null)
        {
            if (level.Medal > 0)
            {
                Bronze_Medal.alpha = 1.0f;
                Bronze_Text.color = CompleteColor;
                Bronze_Text.text = LocalizationManager.GetLocalizedString(COMPLETED_LOCALE);
            }
            else
            {
                Bronze_Medal.alpha = 0.5f;
                Bronze_Text.color = UncompletedColor;
                Bronze_Text.text = LocalizationManager.GetLocalizedString("BrigandIsland_Open_Bronze_Incompleted");
            }
        }

        if (Silver_Text != null)
        {
            if (level.Medal > 1)
            {
                Silver_Medal.alpha = 1.0f;
                Silver_Text.color = CompleteColor;
                Silver_Text.text = LocalizationManager.GetLocalizedString(COMPLETED_LOCALE);
            }
            else
            {
                Silver_Medal.alpha = 0.5f;
                Silver_Text.color = UncompletedColor;
                Silver_Text.text = LocalizationManager.GetLocalizedString("BrigandIsland_Open_Silver_Incompleted");
            }
        }

        if (Gold_Text != null)
        {
            if (level.Medal > 2)
            {
                Gold_Medal.alpha = 1.0f;
                Gold_Text.color = CompleteColor;
                Gold_Text.text = LocalizationManager.GetLocalizedString(COMPLETED_LOCALE);
            }
            else
            {
                Gold_Medal.alpha = 0.5f;
                Gold_Text.color = UncompletedColor;
                Gold_Text.text = LocalizationManager.GetLocalizedString("BrigandIsland_Open_Gold_Incompleted");
            }
        }
    }
}
