namespace HeroUI.Tooltips
{
    // What the tooltip of the special three-star reward is shown for (it says the same for all).
    public interface ISpecial3StarPresenter
    {
    }
}
