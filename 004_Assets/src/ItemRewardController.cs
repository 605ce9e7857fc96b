/*
 * Displays one reward item in Container and opens its tooltip on click. Show disposes any widget
 * left from an earlier call, takes a new ItemSlotWidget from the factory at the container origin
 * with unit scale, fills it and registers this object for clicks. A click then asks the stored
 * tooltip manager for a tooltip of that item at this object's position under the stored category;
 * with a null manager, clicks do nothing.
 */
using HeroUI;
using HeroUI.Presenter.Objects;
using HeroUI.Tooltips;
using HeroUI.Widgets;
using UnityEngine;

public class ItemRewardWidget : MonoBehaviour, IWidgetClickObserver<ItemSlotWidget>
{
    /// <summary>
    /// The item widget container.
    /// </summary>
    public Transform Container;

    /// <summary>
    /// The tooltip manager
    /// </summary>
    ITooltipManager tooltipManager;

    ItemSlotWidget itemWidget;

    string category;

    public void Show(ITooltipManager tooltipManager, IUnityResourceInstantiator uiFactory, IItemPresenter item, ItemDisplayOptions options, string category)
    {
        this.tooltipManager = tooltipManager;

        if (this.itemWidget != null)
        {
            this.itemWidget.Dispose();
        }

        itemWidget = uiFactory.GetInstance<ItemSlotWidget>(Container, Vector3.zero);
        itemWidget.transform.localScale = Vector3.one;
        itemWidget.ShowItem(item, options);
        itemWidget.RegisterClickObserver(this);

        this.category = category;
    }

    public void HandleOnClicked(ItemSlotWidget widget)
    {
        if (this.tooltipManager != null)
        {
            this.tooltipManager.CreateTooltipIfNecessary(itemWidget.Item, transform.position, category);
        }
    }
}
