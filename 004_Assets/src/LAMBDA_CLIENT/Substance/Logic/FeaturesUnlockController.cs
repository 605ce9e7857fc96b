using System;
using System.Collections.Generic;
using Hero.Models;

/// <summary>
/// The features the player has unlocked (from the user state, or unlocked as a reward), and those the
/// config unlocks for everyone. A feature is usable when both hold it.
/// </summary>
public class FeaturesUnlockController {

	private List<FeatureType> _globallyUnlockedFeatures = new List<FeatureType>();
	private List<FeatureType> _unlockedFeatures = new List<FeatureType>();

	public FeaturesUnlockController( UserModel userModel ) {}

	public void LoadUnlocks( ParsedUnlocks unlocks, string[] globalUnlocks ) {
		_unlockedFeatures.Clear();
		if ( unlocks != null && unlocks.features != null ) {
			foreach ( string feature in unlocks.features.Keys ) {
				UnlockFeature( feature );
			}
		}
		_globallyUnlockedFeatures.Clear();
		if ( globalUnlocks != null ) {
			foreach ( string feature in globalUnlocks ) {
				FeatureType featureType = GetFeature( feature );
				if ( featureType != FeatureType.None && !_globallyUnlockedFeatures.Contains( featureType ) ) {
					_globallyUnlockedFeatures.Add( featureType );
				}
			}
		}
	}

	public FeatureType GetFeature( string feature ) {
		try {
			return (FeatureType)Enum.Parse( typeof( FeatureType ), feature, true );
		} catch ( Exception ) {
			return FeatureType.None;
		}
	}

	public void UnlockFeature( string feature ) {
		FeatureType featureType = GetFeature( feature );
		if ( featureType != FeatureType.None && !_unlockedFeatures.Contains( featureType ) ) {
			_unlockedFeatures.Add( featureType );
		}
	}

	public bool IsFeatureUnlocked( FeatureType feature ) {
		return _globallyUnlockedFeatures.Contains( feature ) && _unlockedFeatures.Contains( feature );
	}

	public bool IsFeatureGloballyUnlocked( FeatureType feature ) {
		return _globallyUnlockedFeatures.Contains( feature );
	}

	public void Destroy() {
		_unlockedFeatures.Clear();
		_globallyUnlockedFeatures.Clear();
	}
}
