namespace HeroUI.Widgets
{
    /// <summary>
    /// Behaves exactly like ItemTooltipWidget. All logic is inherited.
    /// </summary>
    public class ItemTooltipWidgetDown : ItemTooltipWidget
    {
        // we need a extra prefab so we can show the tooltip in different positions
    }
}
