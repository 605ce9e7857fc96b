/*
 * Shows a row of up to four training-card upgrades in a reusable table cell and forwards card taps
 * to an outside observer. Init creates the four TrainingCardPortraitWidget children and registers
 * this cell as their click observer. ShowUpgrades binds widgets by array position and shows a
 * counter on each card. It also turns on a marker when the regiment upgrade controller reports
 * that some regiment can use that upgrade.
 */
namespace HeroUI
{
    using HeroUI.Presenter.Objects;
    using UnityEngine;
    using HeroUI.Widgets;

    public class UpgradesTableCell : UIWidget<ItemsTableCell>, IWidgetClickObserver<TrainingCardPortraitWidget>, IUITableViewCell
    {
        private TrainingCardPortraitWidget[]                              widgets;
        private IWidgetClickObserver<TrainingCardPortraitWidget> clickObserver;

        public static readonly string ClassReuseIdentifier = "UpgradesTableCell";
        public string                  ReuseIdentifier         { get { return ClassReuseIdentifier;} }
        public global::UIWidget                     Widget                  { get { return gameObject.GetComponent<global::UIWidget>(); } }
        public IWidgetClickObserver<TrainingCardPortraitWidget> ClickObserver           { set { clickObserver = value; } }

        public void Init(IUnityResourceInstantiator instantiator)
        {
            // Four slots. A longer upgrades array throws IndexOutOfRangeException in ShowUpgrades.
            var count = 4;

            widgets = new TrainingCardPortraitWidget[count];
            for(int i=0; i<count; ++i)
            {
                widgets[i] = instantiator.GetInstance<TrainingCardPortraitWidget>(gameObject.transform);
                widgets[i].RegisterClickObserver(this);
            }
        }

        public void HandleOnClicked(TrainingCardPortraitWidget widget)
        {
            if (clickObserver != null)
            {
                clickObserver.HandleOnClicked(widget);
            }
        }

        public void DeselectAll()
        {
            for(var i=0; i < widgets.Length; ++i)
            {
                widgets[i].Deselect();
            }
        }

        public void SelectUpgrade(IUpgradePresenter upgrade)
        {
            for (var i=0; i < widgets.Length; ++i)
            {
                // Only the first widget with a matching Id is selected, and the others are not
                // deselected here.
                if (widgets[i].Upgrade.Id == upgrade.Id)
                {
                    widgets[i].Select();
                    break;
                }
            }
        }

        public void ShowUpgrades(IUpgradePresenter[] upgrades, IUpgradePresenter selected)
        {
            var count=0;
            foreach(var upgrade in upgrades)
            {
                if(upgrade != null)
                {
                    widgets[count].gameObject.SetActive(true);
                    widgets[count].ShowGroup(upgrade, new TrainingCardDisplayOptions { ShowCounter = true, NewCard = TrainingCardDisplayOptions.NewCardEffect.NoEffect });
                    // Checked against every regiment through the global GameFlowManager instance
                    // each time the row is shown.
                    bool canApply = GameFlowManager._Instance.RegimentUpgradesController.CanUpgradeBeUsedByAnyRegiment(upgrade.Id);
                    // The marker is switched off as well as on, so a reused cell does not keep a
                    // stale marker from an earlier upgrade.
                    widgets[count].ApplyToAnyUnitImprovement.gameObject.SetActive(canApply);

                    if(selected != null && upgrade.Id == selected.Id)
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
                    // Hidden slots still advance count, keeping later upgrades in their positions.
                    widgets[count].gameObject.SetActive(false);
                }

                ++count;
            }
        }
    }
}
