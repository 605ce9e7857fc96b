using UnityEngine;
using HeroUI.Tooltips;
using HeroUI.Presenter.Objects;

public class FeatureSpriteHandler : MonoBehaviour {

	FeatureType _featureType;

	/// <summary>
	/// The generic reward item icon.
	/// </summary>
	public UISprite _GenericItemIcon;

	ITooltipManager _tooltipManager;

    /// <summary>
    /// Updates the feature.
    /// </summary>
    /// <param name="tooltipManager">Tooltip manager.</param>
    /// <param name="feature">Feature.</param>
    public void UpdateFeature(ITooltipManager tooltipManager, string feature)
    {
	    // Resolves the feature string through the unlock controller, then defers to the typed
	    // overload.
	    FeatureType featureType = GameFlowManager._FeaturesUnlockController.GetFeature(feature);
	    UpdateFeature(tooltipManager, featureType);
    }

    /// <summary>
    /// Updates the feature.
    /// </summary>
    /// <param name="tooltipManager">Tooltip manager.</param>
    /// <param name="featureType">Feature type.</param>
    public void UpdateFeature(ITooltipManager tooltipManager, FeatureType featureType)
	{
		_featureType = featureType;
		_tooltipManager = tooltipManager;
		// Sprite name and object name both follow Reward_Icon_<FeatureType>, so a type X needs a
		// sprite named Reward_Icon_X.
		_GenericItemIcon.spriteName = "Reward_Icon_" + featureType.ToString();
		name = "Reward_Icon_" + featureType.ToString();
	}
		
	/// <summary>
	/// Handles the on clicked event.
	/// </summary>
	public void OnClick()
	{
		// Requires UpdateFeature to have run first, since that call sets both the feature type and
		// the tooltip manager.
		FeaturePresenter featurePresenter = new FeaturePresenter (_featureType);
		_tooltipManager.CreateTooltipIfNecessary (featurePresenter, this.transform.position);
	}
}
