using UnityEngine;

/// <summary>
/// Localization of UILabel
/// </summary>
public class LocalizedLabel : UILabel 
{
    
	[HideInInspector][SerializeField] // hide in inspector since we aren't using this, and yet would like it to be stored on prefabs
	private bool isLocalizedOnStart = true;

    [HideInInspector][SerializeField] // hide in inspector since we aren't using this, and yet would like it to be stored on prefabs
	private string localizationKey = string.Empty;
	
	void Start() 
    {
        // UILabel's own Start runs first so its setup is done before the text is replaced.
        base.Start();
		LocalizeIfNecessary ();
    }

	void LocalizeIfNecessary() 
	{
		// Only in play mode; with an empty key the label keeps its authored text.
		if 	(Application.isPlaying && isLocalizedOnStart) 
		{
			if  (string.IsNullOrEmpty(localizationKey))
			{
				var hierarchy = NGUITools.GetHierarchy(this.gameObject);
			}
			else
            {
                text = LocalizationManager.GetLocalizedString(localizationKey);
			    // Anchors are updated after the text changes so anything anchored to this label
			    // follows its new size.
			    this.ResetAndUpdateAnchors();
			}
        }
	}
}
