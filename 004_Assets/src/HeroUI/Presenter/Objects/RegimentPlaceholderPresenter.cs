using System.Collections.Generic;
namespace HeroUI.Presenter.Objects
{
    using Alsanor.Services.ErrorAnalytics;

    /// <summary>
    /// The RegimentPlaceholderPresenter provides convenient access to a regiment placeholder configuration.
    /// It can be either an official placeholder, or a player created one
    /// </summary>
    public class RegimentPlaceholderPresenter : EmptyRegimentPresenter, IRegimentPresenter, IRegimentPlaceholderPresenter
    {
        #region Private fields
        private bool _isUnknownPlaceholder;
        private UnitSpecies _species;
        private UnitType _unitType;
        private int _artHeadId;
        private string _portraitAtlasPath;
        private string _regimentAtlasPath;
        private string _portraitIcon;
        private IPresenterSource _presenterSource;
        private ParsedRegimentPlaceholder _regiment;
        /// <summary>
        /// This default is replaced in the constructor by CacheAndVerifyValues.
        /// </summary>
        private RegimentState _state = RegimentState.UnknownRegimentPlaceholder;
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="HeroUI.Presenter.Objects.RegimentPlaceholderPresenter"/> class.
        /// </summary>
        /// <param name="presenterSource">Presenter source.</param>
        /// <param name="regiment">Regiment placeholder.</param>
        public RegimentPlaceholderPresenter(IPresenterSource presenterSource, ParsedRegimentPlaceholder regiment)
        {
            _presenterSource = presenterSource;
            _regiment = regiment;
            // Paths, icons and state are worked out once. Every later getter returns these cached
            // values.
            CacheAndVerifyValues();
        }

        #region IRegimentPresenter properties

        /// <summary>
        /// The id.
        /// </summary>
        public override string Id
        {
            get { return _regiment.id; }
        }

        /// <summary>
        /// The name.
        /// </summary>
        public override string Name
        {
            get { return NamingConventions.Localization.RegimentPlaceHolderTitle(Id); }
        }

        /// <summary>
        /// The narrative.
        /// </summary>
        public override string Narrative
        {
            get { return NamingConventions.Localization.RegimentNarrative(Id); }
        }

        /// <summary>
        /// Gets the abilities of the regiment placeholder
        /// </summary>
        /// <value>The abilities.</value>
        public override List<IAbilityPresenter> Abilities
        {
            // A new list of ability presenters is built on every access.
            get { return LazyCreateAbilityPresenters(); }
        }

        /// <summary>
        /// Gets the state of this regiment placeholder. Will always return
        /// either KnownRegimentPlaceholder or UnknownRegimentPlaceholder
        /// </summary>
        public override RegimentState State
        {
            get { return _state; }
        }

        /// <summary>
        /// The file name of regiments for the sprite
        /// </summary>
        public override string PortraitIcon
        {
            get { return _portraitIcon; }
        }

        /// <summary>
        /// Fallback portrait icon in case desired portrait icon is not available.
        /// </summary>
        public string FallbackPortraitIcon
        {
            // This is set only for known placeholders with species and art head. Otherwise it
            // stays null.
            get;
            private set;
        }

        /// <summary>
        /// Gets the portrait Atlas path.
        /// </summary>
        /// <value>
        /// The Portrait Atlas path.
        /// </value>
        public override string PortraitAtlasPath
        {
            get { return _portraitAtlasPath; }
        }

        /// <summary>
        /// Gets the IconAtlas path.
        /// </summary>
        /// <value>The icon atlas path.</value>
        public override string RegimentAtlasPath
        {
            get { return _regimentAtlasPath; }
        }

        /// <summary>
        /// Regiment placeholder level, always returns 0.
        /// </summary>
        public override int Level
        {
            // Placeholders have no progression, so the level is fixed at 0.
            get { return 0; }
        }

        /// <summary>
        /// Gets the sorting order id
        /// </summary>
        public override int SortId
        {
            get { return _regiment.sortId; }
        }

        #endregion

        #region Private methods

        private void CacheAndVerifyValues()
        {
            // A null placeholder flag counts as a known placeholder. Only an explicit true makes
            // it unknown.
            _isUnknownPlaceholder = _regiment.placeholder != null && _regiment.placeholder.Value == true;
            _state = _isUnknownPlaceholder ? RegimentState.UnknownRegimentPlaceholder : RegimentState.KnownRegimentPlaceholder;
            _unitType = _regiment.baseClass;

            if (!_isUnknownPlaceholder)
            {
                // A known placeholder needs both species and art head to build its real portrait.
                // The class placeholder icon becomes the fallback.
                if (_regiment.species != null && _regiment.artHeadId != null)
                {
                    _species = _regiment.species.Value;
                    _artHeadId = _regiment.artHeadId.Value;
                    _regimentAtlasPath = NamingConventions.Paths.RegimentPlaceholderIllustrationAtlasPath(_unitType);
                    _portraitAtlasPath = NamingConventions.Paths.PortraitAtlasPath(_species);
                    _portraitIcon = NamingConventions.Assets.RegimentIcon(_species, _unitType, _artHeadId, false);
                    FallbackPortraitIcon = NamingConventions.Assets.RegimentPlaceholderIcon(_unitType);
                }
                else
                {
                    // When data is missing, an error is logged and the portrait, atlas paths and
                    // fallback stay null, so the getters return null.
                    Log.Error("RegimentPlaceholderDataError", "The regiment placeholder has undefined values", new Dictionary<string, object>()
                        {
                            { "id", Id },
                            { "species", _regiment.species },
                            { "artHeadId", _regiment.artHeadId },
                        });
                }
            }
            else
            {
                // An unknown placeholder shows only its class: a generic icon from the shared
                // placeholder atlas, with no species or art head used.
                _portraitIcon = NamingConventions.Assets.RegimentPlaceholderIcon(_unitType);
                _portraitAtlasPath = LoadingConstants.REGIMENT_PLACEHOLDER_ICON_ATLAS;
                _regimentAtlasPath = NamingConventions.Paths.RegimentPlaceholderIllustrationAtlasPath(_unitType);
            }
        }

        private List<IAbilityPresenter> LazyCreateAbilityPresenters()
        {
            var presenter = new List<IAbilityPresenter>();
            // A placeholder without possible abilities yields an empty list, not null.
            if (_regiment.possibleAbilities == null)
            {
                return presenter;
            }
            for (int i = 0; i < _regiment.possibleAbilities.Length; i++)
            {
                presenter.Add(_presenterSource.GetRegimentAbility(Id, _regiment.possibleAbilities[i]));
            }
            return presenter;
        }
        #endregion

        #region Shop interaction

        /// <summary>
        /// Tells whether this regiment can be unlocked with shop
        /// </summary>
        /// <value>The unlocking.</value>
        public override bool IsUnlockableAndAffordable()
        {
            return false;
        }

        /// <summary>
        /// Tells if regiment is currently unlocked
        /// </summary>
        /// <returns>The unlocked.</returns>
        public override bool IsUnlocked()
        {
            // A placeholder is never unlocked or purchasable from the shop.
            return false;
        }
        #endregion
    }
}
