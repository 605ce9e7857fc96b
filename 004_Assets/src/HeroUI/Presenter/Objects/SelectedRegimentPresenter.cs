/*
 * Pairs a regiment ID with a presenter source and resolves the selected regiment's presenter
 * through that source on every property read instead of storing it.
 */
namespace HeroUI.Presenter.Objects
{
    public class SelectedRegimentPresenter : ISelectedRegimentPresenter
    {
        /// <summary>
        /// ID of the regiment that is currently selected.
        /// </summary>
        private string _regimentId;

        private IPresenterSource _presenterSource;

        public SelectedRegimentPresenter(IPresenterSource presenterSource, string regimentId)
        {
            _presenterSource = presenterSource;
            _regimentId = regimentId;
        }

        #region ISelectedRegimentPresenter implementation
        public IRegimentPresenter RegimentPresenter
        {
            get
            {
                // Nothing is cached here, so each read returns whatever the source gives for this
                // ID at that moment.
                return _presenterSource.GetRegiment(_regimentId);
            }
        }
        #endregion
    
    }
}
