namespace HeroUI.Presenter.Objects
{
    /// <summary>
    /// Presenter for decimate target
    /// </summary>
    public class DecimatePresenter : IDecimatePresenter
    {
        #region Private fields

        /// <summary>
        /// Set only by the constructor, so the icon name and the exposed unit type always describe
        /// the same unit.
        /// </summary>
        private UnitType _unitType;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="HeroUI.Presenter.Objects.DecimatePresenter"/> class.
        /// </summary>
        /// <param name="unitType">The unit type</param>
        public DecimatePresenter(UnitType unitType)
        {
            _unitType = unitType;
        }

        #region IDecimatePresenter implementation

        /// <summary>
        /// Name of unit type icon
        /// </summary>
        public string IconName
        {
            get
            {
                // Derived anew from the unit type on every read rather than stored.
                return NamingConventions.Assets.ClassIcon(_unitType);
            }
        }

        /// <summary>
        /// Type of unit to be decimated
        /// </summary>
        public UnitType UnitType
        {
            get
            {
                return _unitType;
            }
        }

        #endregion
    }
}
