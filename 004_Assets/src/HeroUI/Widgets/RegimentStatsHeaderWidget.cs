/*
 * Shows a regiment header with its title, class rank and level, class icon, XP text and level
 * progress bar. ShowRegiment fills these from a presenter and then activates the object. When the
 * presenter reports no positive max-level XP, the XP text and bar are hidden and the rank line
 * uses a "class - rank level" format instead of the localized header string.
 */
using System;
using HeroUI.Presenter.Objects;

namespace HeroUI.Widgets
{
    public class RegimentStatsHeaderWidget : UIWidget<RegimentStatsHeaderWidget>
    {
        public UILabel RegimentTitle;
        public UILabel RegimentRank;
        public UILabel RegimentXP;
        public UIProgressBar LevelProgress;
        public UISprite ClassIcon;

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Close()
        {
            gameObject.SetActive(false);
        }

        public void SetRegimentTitle(string title)
        {
            if (RegimentTitle != null)
            {
                RegimentTitle.text = title;
            }
        }

        public void SetRankName(int level, string className)
        {
            if (RegimentRank != null)
            {
                // The localized format receives the class name and level as its two arguments.
                RegimentRank.text = LocalizationManager.GetLocalizedStringWithFormat("Barracks_StatHeader_RegimentRankAndLevel", className, level);
            }
        }

        public void SetClassIcon(string spriteName)
        {
            if (ClassIcon != null)
            {
                ClassIcon.spriteName = spriteName;
            }
        }

        public void SetXPProgress(string xp, float progress)
        {
            if (RegimentXP != null)
            {
                RegimentXP.text = xp;
            }
            if (LevelProgress != null)
            {
                LevelProgress.value = progress;
            }
        }

        public void ShowRegiment(IRegimentPresenter regiment)
        {
            SetRegimentTitle(LocalizationManager.GetLocalizedString(regiment.Name));
            SetRankName(regiment.Level, LocalizationManager.GetLocalizedString(regiment.ClassName));
            SetClassIcon(regiment.ClassIcon);
            // A positive MaxLevelXP means the regiment has an XP track to show. Otherwise the rank
            // line set above is overwritten below, for example "{class} - {rank word} 5" at level
            // 5.
            if (regiment.MaxLevelXP > 0)
            {
                if (RegimentXP != null) RegimentXP.gameObject.SetActive(true);
                if (LevelProgress != null) LevelProgress.gameObject.SetActive(true);
                SetXPProgress(regiment.XPProgressString, regiment.LevelProgress);
            } else
            {
                RegimentXP.gameObject.SetActive(false);
                LevelProgress.gameObject.SetActive(false);

                if (RegimentRank != null)
                {
                    RegimentRank.text = String.Format("{0} - {1} {2}", LocalizationManager.GetLocalizedString(regiment.ClassName), LocalizationManager.GetLocalizedString("Unit_Rank"), regiment.Level);
                }
            }

            // Activation comes last, so the header appears already filled.
            Show();
        }
    }
}
