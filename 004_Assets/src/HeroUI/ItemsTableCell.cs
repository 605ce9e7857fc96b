/*
 * Shows a row of up to four items in a reusable table cell, with counters, and forwards slot taps
 * to an outside observer. Init creates the four ItemSlotWidget children and registers this cell as
 * each one's click observer. A tap therefore reaches HandleOnClicked and then the observer set
 * through ClickObserver. ShowItems binds widgets by array position, while selection and animation
 * look widgets up by item Id.
 */
using System;

namespace HeroUI {
    using HeroUI.Presenter.Objects;
    using UnityEngine;
    using HeroUI.Widgets;

    using System.Linq;

    public class ItemsTableCell : UIWidget<ItemsTableCell>, IWidgetClickObserver<ItemSlotWidget>, IUITableViewCell {
        private ItemSlotWidget[]                              widgets;
        private IWidgetClickObserver<ItemSlotWidget> clickObserver;

        public static readonly string ClassReuseIdentifier = "ItemsTableCell";
        public string                  ReuseIdentifier         { get { return ClassReuseIdentifier;} }
        public global::UIWidget                     Widget                  { get { return gameObject.GetComponent<global::UIWidget>(); } }
        public IWidgetClickObserver<ItemSlotWidget> ClickObserver           { set { clickObserver = value; } }

        public void Init(IUnityResourceInstantiator instantiator)
        {
            // Four slots. An items array longer than this throws IndexOutOfRangeException in
            // ShowItems.
            var count = 4;

            widgets = new ItemSlotWidget[count];
            for(int i=0; i<count; ++i)
            {
                widgets[i] = instantiator.GetInstance<ItemSlotWidget>(gameObject.transform);
                widgets[i].RegisterClickObserver(this);
            }
        }

        public void HandleOnClicked(ItemSlotWidget widget)
        {
            if (clickObserver != null)
            {
                clickObserver.HandleOnClicked(widget);
            }
        }

        public void DeselectAll()
        {
            for(var i=0; i < widgets.Count(); ++i)
            {
                widgets[i].Selected = false;
            }
        }

        public void ShowAnimationForItem(IItemPresenter item)
        {
            // Animates only the first widget whose Item.Id matches. With no match, nothing
            // happens.
            for (var i = 0; i < widgets.Count(); ++i)
            {
                if(widgets[i].Item.Id == item.Id)
                {
                    widgets[i].Animate();
                    break;
                }
            }
        }

        public void SelectItem(IItemPresenter item)
        {
            for (var i=0; i < widgets.Count(); ++i)
            {
                if (widgets[i].Item.Id == item.Id)
                {
                    widgets[i].Selected = true;
                    break;
                }
            }
        }

        public void ShowItems(IItemPresenter[] items, IItemPresenter selected)
        {
            var count=0;
            foreach(var item in items)
            {
                if(item != null)
                {
                    widgets[count].gameObject.SetActive(true);
                    // ShowCounter makes the slot show a counter, and NoEffect turns off the
                    // new-item effect inside the table.
                    widgets[count].ShowGroup(item, new ItemDisplayOptions { ShowCounter = true, NewItem = ItemDisplayOptions.NewItemEffect.NoEffect });

                    // With no selection, every shown slot is cleared. Otherwise only slots whose
                    // Id equals selected.Id are marked: selecting item 7 in [5, 7, 9] sets only
                    // widget 1.
                    if(selected != null)
                    {
                        widgets[count].Selected = (item.Id == selected.Id);
                    }
                    else
                    {
                        widgets[count].Selected = false;
                    }
                }
                else
                {
                    // A hidden slot still uses up an index, so later items keep their positions.
                    widgets[count].gameObject.SetActive(false);
                }

                ++count;
            }
        }
    }
}
