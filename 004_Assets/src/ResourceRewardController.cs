using UnityEngine;
using HeroUI.Presenter.Objects;
using HeroUI.Tooltips;

public class ResourceSpriteHandler : GenericSpriteHandler
{

    /// <summary>
    /// The amount label.
    /// </summary>
    public UILabel AmountLabel;

    ITooltipManager tooltipManager;

    IResourcePresenter resource;

    string category;

    /// <summary>
	/// Updates the resource.
    /// </summary>
    /// <param name="tooltipManager">Tooltip manager.</param>
    /// <param name="resource">Resource.</param>
    /// <param name="category">Category.</param>
    public void UpdateResource(ITooltipManager tooltipManager, IResourcePresenter resource, string category)
    {
		this.tooltipManager = tooltipManager;
		this.resource = resource;

        // resource is dereferenced here and must not be null.
        SetSprite(resource.IconName);
		// Amount is a float, so the label shows its float text, for example 250.
		AmountLabel.text = resource.Amount.ToString();
        this.category = category;
    }

    /// <summary>
    /// Handles the on clicked event.
    /// </summary>
    public void HandleOnClicked()
    {
        // Clicks before UpdateResource are ignored.
        if (this.tooltipManager != null)
        {
            this.tooltipManager.CreateTooltipIfNecessary(this.resource, transform.position, category);
        }
    }
}
