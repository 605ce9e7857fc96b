/*
 * Shows a row of up to four consumables in a reusable table cell and passes taps on them to one
 * outside observer. Init must run first: it creates the four ConsumableWidget children under this
 * cell's transform, and every other method indexes that array. ShowConsumables binds each widget
 * to the same position in the given array and hands it onClick as its click callback. A tap
 * therefore flows from onClick to HandleOnClicked and then to the observer set through
 * ClickObserver. Selection is matched by consumable Id.
 */
using System;
using System.Linq;

namespace HeroUI
{
    using HeroUI.Presenter.Objects;
    using UnityEngine;
    using HeroUI.Widgets;

    public class ConsumablesTableCell : UIWidget<ConsumablesTableCell>, IWidgetClickObserver<ConsumableWidget>, IUITableViewCell
    {
        private ConsumableWidget[]                              widgets;
        private IWidgetClickObserver<ConsumableWidget> clickObserver;

        public static readonly string ClassReuseIdentifier = "ConsumablesTableCell";
        public string                  ReuseIdentifier         { get { return ClassReuseIdentifier;} }
        public global::UIWidget                     Widget                  { get { return gameObject.GetComponent<global::UIWidget>(); } }
        public IWidgetClickObserver<ConsumableWidget> ClickObserver           { set { clickObserver = value; } }

        public void Init(IUnityResourceInstantiator instantiator)
        {
            // Fixed slot count. ShowConsumables indexes widgets by array position, so an input
            // array longer than four throws IndexOutOfRangeException.
            var count = 4;

            widgets = new ConsumableWidget[count];
            for(int i=0; i<count; ++i)
            {
                widgets[i] = instantiator.GetInstance<ConsumableWidget>(gameObject.transform);
            }
        }

        public void HandleOnClicked(ConsumableWidget widget)
        {
            // With no observer set, taps are dropped silently.
            if (clickObserver != null)
            {
                clickObserver.HandleOnClicked(widget);
            }
        }

        public void DeselectAll()
        {
            for(var i=0; i < widgets.Count(); ++i)
            {
                widgets[i].Deselect();
            }
        }

        public void ShowAnimationForItem(IItemPresenter item)
        {
            for (var i = 0; i < widgets.Count(); ++i)
            {
            }
        }

        public void SelectItem(IConsumablePresenter consumable)
        {
            for (var i=0; i < widgets.Count(); ++i)
            {
                // Only the first widget with a matching Id is selected, and the other widgets are
                // not deselected here.
                if (widgets[i].Consumable.Id == consumable.Id)
                {
                    widgets[i].Select();
                    break;
                }
            }
        }

        public void ShowConsumables(IConsumablePresenter[] consumables, IConsumablePresenter selected)
        {
            var count=0;
            foreach(var consumable in consumables)
            {
                if(consumable != null)
                {
                    widgets[count].gameObject.SetActive(true);
                    widgets[count].Init(
                        consumable,
                        new ConsumableDisplayOptions(),
                        onClick
                    );

                    if(selected != null && consumable.Id == selected.Id)
                    {
                        widgets[count].Select();
                    }
                    else
                    {
                        widgets[count].Deselect();
                    }

                }
                else
                {
                    // A null entry hides its widget but still advances count, so positions stay
                    // aligned. For [a, null, b], widget 0 shows a, widget 1 is hidden and widget 2
                    // shows b. Widgets past the end of the array are left as they were.
                    widgets[count].gameObject.SetActive(false);
                }

                ++count;
            }
        }

        void onClick(IConsumablePresenter consumable, ConsumableWidget widget)
        {
            HandleOnClicked(widget);
        }
    }
}
