/*
 * Answers whether a feature is available by combining a global unlock list with the user's own
 * unlocks. LoadGlobalUnlocks fills the global list. Per-user features, shop items and loading
 * screens are rebuilt from the user session whenever the observed user model reports a reload. A
 * feature counts as unlocked only when it appears in both lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Hero.Models;
using HeroLinq = System.Linq;

namespace Hero.Controllers
{
    public class FeatureController : IModelObserver
    {
        UserModel _userModel;
        private List<FeatureType> _globallyUnlockedFeatures = new List<FeatureType>();
        private List<FeatureType> _unlockedFeatures = new List<FeatureType>();
        private List<string> _unlockedShopItems = new List<string>();
        private List<string> _unlockedLoadingScreens = new List<string>();

        public FeatureController(UserModel userModel)
        {
            _userModel = userModel;
            _userModel.RegisterObserver(this);
        }

        public void Dispose()
        {
            _userModel.UnRegisterObserver(this);
        }

        /// <summary>
        /// Replaces the global list; names that do not parse are dropped, so ["expeditions",
        /// "Bogus"] yields Expeditions only. A null array leaves the list empty, and then no
        /// feature reports unlocked.
        /// </summary>
        public void LoadGlobalUnlocks(string[] globalUnlocks)
        {
            _globallyUnlockedFeatures.Clear();
            if (globalUnlocks != null)
            {
                foreach (var unlock in globalUnlocks)
                {
                    var feature = GetFeature(unlock);

                    if (feature != FeatureType.None)
                    {
                        _globallyUnlockedFeatures.Add(feature);
                    }
                }
            }
        }

        /// <summary>
        /// Parsing ignores case, and any parse failure, such as an unknown, null or empty name,
        /// becomes FeatureType.None, which callers skip.
        /// </summary>
        private FeatureType GetFeature(string feature)
        {
            FeatureType featureType;

            try
            {
                featureType = (FeatureType) Enum.Parse(typeof(FeatureType), feature, true);
            }
            catch (Exception)
            {
                featureType = FeatureType.None;
            }

            return featureType;
        }

        private void UnlockFeature(string feature)
        {
            var featureType = GetFeature(feature);
           
            if (featureType != FeatureType.None)
            {
                UnlockFeature(featureType);
            }
        }

        /// <summary>
        /// The Contains check keeps the user list free of duplicates.
        /// </summary>
        private void UnlockFeature(FeatureType feature)
        {
            if (!_unlockedFeatures.Contains(feature))
            {
                _unlockedFeatures.Add(feature);
            }
        }

        private void UnlockShopItem(string shopItemId)
        {
            if (!_unlockedShopItems.Contains(shopItemId))
            {
                _unlockedShopItems.Add(shopItemId);
            }
        }

        /// <summary>
        /// Only the dictionary keys are kept; the int values are discarded.
        /// </summary>
        private void UnlockLoadingScreens(Dictionary<string, int> loadingScreens)
        {
            _unlockedLoadingScreens.Clear();

            _unlockedLoadingScreens.AddRange(loadingScreens.Select(kvp => kvp.Key));
        }

        /// <summary>
        /// Without a session the previous lists are kept unchanged.
        /// </summary>
        private void ReplaceDataFromModel()
        {
            if (_userModel.ParsedUserSession == null)
            {
                DebugLog.SilentWarning("FeatureController: No session is set yet");
                return;
            }

            // Features and shop items are cleared on every reload, but loading screens are
            // replaced only when the session has them, so a reload without loadingScreens keeps
            // the old set.
            _unlockedFeatures.Clear();
            _unlockedShopItems.Clear();

            var user = _userModel.ParsedUserSession.user;
            var unlocks = user.unlocks;

            if (unlocks != null && unlocks.features != null)
            {
                foreach (var unlockCondition in unlocks.features)
                {
                    var featureName = unlockCondition.Key;
                    UnlockFeature(featureName);
                }
            }

            if (unlocks != null && unlocks.shopItems != null)
            {
                foreach (var shopItemUnlocked in unlocks.shopItems)
                {
                    var shopItemId = shopItemUnlocked.Key;
                    UnlockShopItem(shopItemId);
                }
            }
            
            if(unlocks != null && unlocks.loadingScreens != null)
            {
                UnlockLoadingScreens(unlocks.loadingScreens);
            }
        }

        /// <summary>
        /// Both conditions must hold: a feature unlocked for the user but missing from the global
        /// list still reports false.
        /// </summary>
        public bool IsFeatureUnlocked(FeatureType feature)
        {
            return _globallyUnlockedFeatures.Contains(feature) && _unlockedFeatures.Contains(feature);
        }

        public void OnModelReloaded(IModel model)
        {
            ReplaceDataFromModel();
        }

        public void OnValueChanged(string keyPath, object Value)
        {
        }
    }
}
