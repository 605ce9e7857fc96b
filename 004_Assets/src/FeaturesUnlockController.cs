/*
 * LoadUnlocks rebuilds both lists from scratch, while UnlockFeature adds to the player's list one
 * at a time. Every name is parsed to a FeatureType, and None and repeats are dropped, so each list
 * holds a feature at most once. OnFeatureUnlocked is raised only for UnlockFeature calls that
 * really added something, never during LoadUnlocks.
 */
using System;
using System.Collections.Generic;
using Hero.Models;

/// <summary>
/// The features the player has unlocked (from the user state, or unlocked as a reward), and those the
/// config unlocks for everyone. A feature is usable when both hold it.
/// </summary>
public class FeaturesUnlockController {

	public event Action<FeatureType> OnFeatureUnlocked;

	private List<FeatureType> _globallyUnlockedFeatures = new List<FeatureType>();
	private List<FeatureType> _unlockedFeatures = new List<FeatureType>();

	public FeaturesUnlockController( UserModel userModel ) {}

	public void LoadUnlocks( ParsedUnlocks unlocks, string[] globalUnlocks ) {
		_unlockedFeatures.Clear();
		if ( unlocks != null && unlocks.features != null ) {
			foreach ( string feature in unlocks.features.Keys ) {
				AddFeature( _unlockedFeatures, GetFeature( feature ) );
			}
		}
		_globallyUnlockedFeatures.Clear();
		if ( globalUnlocks != null ) {
			foreach ( string feature in globalUnlocks ) {
				AddFeature( _globallyUnlockedFeatures, GetFeature( feature ) );
			}
		}
	}

	/// <summary>
	/// Parsing ignores case, so "forge" and "FORGE" both give Forge. A null, empty or unknown name
	/// makes Enum.Parse throw, and the catch turns that into None.
	/// </summary>
	public FeatureType GetFeature( string feature ) {
		try {
			return (FeatureType)Enum.Parse( typeof( FeatureType ), feature, true );
		} catch ( Exception ) {
			return FeatureType.None;
		}
	}

	public void UnlockFeature( string feature ) {
		FeatureType featureType = GetFeature( feature );
		// The event fires only when AddFeature added the feature, so unlocking an unknown or
		// already held feature raises nothing.
		if ( AddFeature( _unlockedFeatures, featureType ) && OnFeatureUnlocked != null ) {
			OnFeatureUnlocked( featureType );
		}
	}

	private static bool AddFeature( List<FeatureType> features, FeatureType featureType ) {
		if ( featureType == FeatureType.None || features.Contains( featureType ) ) {
			return false;
		}
		features.Add( featureType );
		return true;
	}

	/// <summary>
	/// A feature the player has unlocked still counts as locked until the config also opens it
	/// globally.
	/// </summary>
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
