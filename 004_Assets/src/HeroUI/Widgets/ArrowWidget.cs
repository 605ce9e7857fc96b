namespace HeroUI.Widgets
{
    // The arrow between a briefing's rewards, loaded from UI/Widgets/ArrowWidget.
    public class ArrowWidget : HeroUIWidget
    {
    }
}
