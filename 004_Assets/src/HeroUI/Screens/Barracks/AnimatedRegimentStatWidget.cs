/*
 * A regiment stat widget that adds nothing to its base.
 */
namespace HeroUI.Screens.Barracks
{
    public class AnimatedRegimentStatWidget : ARegimentStatWidget
    {

    }
}
