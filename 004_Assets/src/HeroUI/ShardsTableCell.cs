/*
 * Shows a row of up to four resource rewards in a reusable table cell and forwards taps to an
 * outside observer. Init creates the four RewardResourceWidget children and points each widget's
 * OnClick at HandleOnClicked. Resources are matched by Type rather than by an Id, both when
 * selecting and when ShowResources marks the selected entry.
 */
using System;
using System.Linq;

namespace HeroUI
{
    using HeroUI.Presenter.Objects;
    using UnityEngine;
    using HeroUI.Widgets;

    public class ShardsTableCell : UIWidget<ShardsTableCell>, IWidgetClickObserver<RewardResourceWidget>, IUITableViewCell
    {
        private RewardResourceWidget[]                              widgets;
        private IWidgetClickObserver<RewardResourceWidget> clickObserver;

        public static readonly string ClassReuseIdentifier = "ShardsTableCell";
        public string                  ReuseIdentifier         { get { return ClassReuseIdentifier;} }
        public global::UIWidget                     Widget                  { get { return gameObject.GetComponent<global::UIWidget>(); } }
        public IWidgetClickObserver<RewardResourceWidget> ClickObserver           { set { clickObserver = value; } }

        public void Init(IUnityResourceInstantiator instantiator)
        {
            // Four slots. A resources array longer than that throws IndexOutOfRangeException in
            // ShowResources.
            var count = 4;

            widgets = new RewardResourceWidget[count];
            for(int i=0; i<count; ++i)
            {
                widgets[i] = instantiator.GetInstance<RewardResourceWidget>(gameObject.transform);
                widgets[i].OnClick = HandleOnClicked;
            }
        }

        public void HandleOnClicked(RewardResourceWidget widget)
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
                widgets[i].Deselect();
            }
        }

        public void ShowAnimationForItem(IResourcePresenter item)
        {
            for (var i = 0; i < widgets.Count(); ++i)
            {
            }
        }

        public void SelectResource(IResourcePresenter resource)
        {
            for (var i=0; i < widgets.Count(); ++i)
            {
                // The first widget with the same Type is selected; two entries of one Type cannot
                // be told apart here.
                if (widgets[i].Resource.Type == resource.Type)
                {
                    widgets[i].Select();
                    break;
                }
            }
        }

        public void ShowResources(IResourcePresenter[] resources, IResourcePresenter selected)
        {
            var count=0;
            foreach(var resource in resources)
            {
                if(resource != null)
                {
                    widgets[count].gameObject.SetActive(true);
                    widgets[count].Show(null, resource, null);
                    // Set after Show, so the chest supply icon for this resource type replaces any
                    // sprite that Show assigned.
                    widgets[count].UiSprite.spriteName = NamingConventions.Assets.RewardChestSupplyIcon(resource.Type);

                    // Without a selection, every visible widget is deselected.
                    if(selected != null && resource.Type == selected.Type)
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
                    // Null entries hide their slot but still use up an index, so [a, null, b] puts
                    // b in widget 2.
                    widgets[count].gameObject.SetActive(false);
                }

                ++count;
            }
        }
    }
}
