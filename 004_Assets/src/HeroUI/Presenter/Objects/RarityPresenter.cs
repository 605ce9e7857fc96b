/*
 * Presents a rarity id string to the UI. The display name and color code come from
 * NamingConventions, while Level comes from the presenter source's rarity index. A colored label
 * wrapped in NGUI color tags is built on first read and cached. Equality compares only the Rarity
 * strings, through both Equals overloads.
 */
using System;
using HeroUI.Presenter.Objects;

namespace HeroUI.Presenter.Objects
{
    public class RarityPresenter : IEquatable<IRarityPresenter>, IRarityPresenter
    {
        protected string rarity;
        protected IPresenterSource presenterSource;
        /// <summary>
        /// Starts empty, which is how ColoredLocalizedRarityName detects that the label has not
        /// been built yet.
        /// </summary>
        private string _coloredLocalizedRarityName = string.Empty;

        public RarityPresenter(string rarity, IPresenterSource presenterSource)
        {
            this.rarity = rarity;
            this.presenterSource = presenterSource;
        }

        #region IRarityModel

        public string Rarity
        {
            get { return rarity; }
        }

        public string RarityName
        {
            get
            {
                return NamingConventions.Localization.Rarity (Rarity);
            }
        }

        public int Level
        {
            get
            {
                // Queried from the source on every read, so it also runs on every GetHashCode
                // call.
                return presenterSource.GetRarityIndex(rarity);
            }
        }

        public int ColorCode
        {
            get
            {
                return NamingConventions.Assets.RarityColorCode (rarity);
            }
        }

        public string ColoredLocalizedRarityName
        {
            get
            {
                // The formatted result always contains the tag characters and is never empty, so
                // the label is built only once per instance.
                if (string.IsNullOrEmpty(_coloredLocalizedRarityName))
                {
                    string localizedName = LocalizationManager.GetLocalizedString(RarityName, null);
                    string colorCodeStr = NGUIText.EncodeColor24(NGUIMath.IntToColor(ColorCode)); 
                    _coloredLocalizedRarityName = string.Format("[{0}]{1}[-]", "403934", localizedName);
                }
                return _coloredLocalizedRarityName;
            }
        }
        #endregion

        public override bool Equals (object obj)
        {
            if(obj is IRarityPresenter)
            {
                // Any IRarityPresenter with the same Rarity string counts as equal, whatever its
                // concrete type or source.
                return (obj as IRarityPresenter).Rarity.Equals(this.Rarity);
            }

            return false;
        }

        #region IEquatable implementation

        public bool Equals (IRarityPresenter obj)
        {
            return obj.Rarity.Equals(this.Rarity);
        }

        #endregion
        
        public override int GetHashCode ()
        {
            // Combines the rarity string's hash with Level: for example, a string hash h and level
            // 2 give 13h + 54.
            return 13*rarity.GetHashCode() + 27*Level;
        }
    }
}
