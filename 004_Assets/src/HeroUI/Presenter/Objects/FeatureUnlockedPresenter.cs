using HeroUI.Presenter.Observers;

namespace HeroUI.Presenter.Objects
{
	/// <summary>
	/// Lets widgets listen to feature unlocks through the presenter source that reports them.
	/// </summary>
	public class FeatureUnlockedPresenter : IFeatureUnlockedPresenter
	{
		private readonly IFeatureUnlockedPresenter _source;

		/// <summary>
		/// This presenter keeps no observers of its own. Adding and removing go straight to the
		/// source, so the source must not be null.
		/// </summary>
		public FeatureUnlockedPresenter(IFeatureUnlockedPresenter source)
		{
			_source = source;
		}

		public void ListenFeatureUnlock(IFeatureUnlockedObserver observer)
		{
			_source.ListenFeatureUnlock(observer);
		}

		public void UnlistenFeatureUnlock(IFeatureUnlockedObserver observer)
		{
			_source.UnlistenFeatureUnlock(observer);
		}
	}
}
