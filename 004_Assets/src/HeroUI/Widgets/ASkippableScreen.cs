namespace HeroUI.Widgets
{
    /// <summary>
    /// A reward screen (regiment unlocked, regiment promoted) whose animations the player may skip.
    /// </summary>
    public abstract class ASkippableScreen : HeroUIWidget
    {
    }
}
