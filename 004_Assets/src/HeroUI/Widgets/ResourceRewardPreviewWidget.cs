/*
 * Shows one resource icon with an optional amount and opens a tooltip for it on click, using the
 * manager and category given to Show.
 */
using HeroUI.Presenter;
using HeroUI.Presenter.Objects;
using HeroUI.Tooltips;
using UnityEngine;

namespace HeroUI.Widgets
{
	public class ResourceRewardPreviewWidget : HeroUIWidget
	{
		public UISprite ResourceSprite;
		public GameObject AmountContainer;
		public UILabel AmountLabel;
		public GameObject SelectedContainer;

		private ITooltipManager tooltipManager;
		private string category;

		public IResourcePresenter Resource;

		public void Show (IResourcePresenter resource, ITooltipManager tooltipManager, string category, bool showAmount = false)
		{
			Resource = resource;
			this.tooltipManager = tooltipManager;
	
			ResourceSprite.spriteName = resource.IconName;
			this.category = category;
			AmountContainer.SetActive (showAmount);
			// The amount text is set even when its container is hidden.
			AmountLabel.text = resource.Amount.ToString ();
		}

		public void HandleOnClicked ()
		{
			// Without a tooltip manager the click does nothing.
			if(tooltipManager != null) {
				tooltipManager.CreateTooltipIfNecessary (Resource, transform.position, category);
			}
		}

	}
}
