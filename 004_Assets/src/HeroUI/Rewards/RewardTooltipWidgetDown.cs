namespace HeroUI.Rewards
{
    public class RewardTooltipWidgetDown : RewardTooltipWidget
    {
        // we need a extra prefab so we can show the tooltip in different positions
    }
}
