namespace HeroUI.Presenter.Objects
{
    // A daily login reward not told yet: shown as a placeholder with its id until the day comes.
    public class DailyLoginRewardPlaceholderPresenter
    {
        public DailyLoginRewardPlaceholderPresenter(string id)
        {
            Id = id;
        }

        public string Id { get; private set; }
    }
}
