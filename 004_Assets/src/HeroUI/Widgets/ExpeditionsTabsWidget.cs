/*
 * Creates one ExpeditionButton per expedition as a tab strip and marks one of them as selected.
 * Init rebuilds the buttons and selects the first one, which fires OnTabActivated, so the callback
 * must be set before Init to see that first selection. SelectExpedition selects a tab by Id,
 * ShowOnlyExpedition shrinks the strip to a single tab, and RefreshButtons swaps the presenters in
 * place by index.
 */
using System;
using System.Collections.Generic;
using HeroUI.Presenter.Objects;

namespace HeroUI.Widgets
{
    public class ExpeditionsTabsWidget : HeroUIWidget
    {
        public Action<ExpeditionButton> OnTabActivated { get; set; }

        public UIGrid Grid;
        private ScreenServices services;
        private IExpeditionDataPresenter expeditions;

        private ExpeditionButton selectedTab;
        public ExpeditionButton SelectedTab
        {
            get
            {
                return selectedTab;
            }
            set
            {
                selectedTab = value;
            }
        }

        private List<ExpeditionButton> buttons;

        public void Init(ScreenServices services, IExpeditionDataPresenter expeditions)
        {
            this.services = services;
            this.expeditions = expeditions;

            InitExpeditionButtons();
        }

        private void InitExpeditionButtons()
        {
            Clear();
            // A new list is created after Clear, so buttons holds only the current set.
            buttons = new List<ExpeditionButton>();

            for (int i = 0; i < expeditions.Expeditions.Count; i++)
            {
                var expedition = expeditions.Expeditions[i];
                var button = services.UiFactory.GetInstance<ExpeditionButton>(Grid.transform);
                button.gameObject.SetActive(true);
                button.Show(expedition);
                // The lambda captures the button variable declared inside this iteration, so each
                // click handler selects its own button.
                button.Button.onClick.Add(new EventDelegate(() => HandleTappedButton(button)));
                button.name = "Button_" + expedition.Id;

                buttons.Add(button);
            }

            Grid.Reposition();

            // Because the first button is selected here, OnTabActivated fires during Init.
            AutoSelectFirstButton();
        }

        private void AutoSelectFirstButton()
        {
            // With no expeditions nothing is selected, and SelectedTab keeps its previous value.
            if (buttons != null && buttons.Count > 0)
            {
                HandleTappedButton(buttons[0]);
            }
        }

        public void Clear()
        {
            foreach (var child in Grid.GetChildList())
            {
                Grid.RemoveChild(child);
                NGUITools.Destroy(child.gameObject);
            }

            if (buttons != null)
            {
                buttons.Clear();
            }
        }

        private void HandleTappedButton(ExpeditionButton tappedButton)
        {
            // The tab is stored before the callback runs, so OnTabActivated can read SelectedTab.
            // The visual states change only after the callback returns.
            SelectedTab = tappedButton;

            if(OnTabActivated != null)
            {
                OnTabActivated(tappedButton);
            }

            for (var i = 0; i < buttons.Count; i++)
            {
                var button = buttons[i];
                button.Select(button == tappedButton);
            }
        }

        public void SelectExpedition(IExpeditionPresenter value)
        {
            foreach (var button in buttons)
            {
                // Matching compares Ids. When nothing matches, the selection stays as it was.
                if (button.Expedition.Id.Equals(value.Id))
                {
                    SelectedTab = button;
                    HandleTappedButton(button);
                }
            }
        }

        public void ShowOnlyExpedition(IExpeditionPresenter value)
        {
            foreach (var button in buttons)
            {
                button.HideButton();
                // HideButton runs on every tab, including the one left visible, so that tab shows
                // no button container. ShowAllExpeditions restores both the tabs and their
                // containers.
                button.gameObject.SetActive(button.Expedition.Id.Equals(value.Id));
            }
            Grid.Reposition();
        }

        public void ShowAllExpeditions()
        {
            foreach (var button in buttons)
            {
                button.gameObject.SetActive(true);
                button.ShowButton();
            }
            Grid.Reposition();
        }

        public void RefreshButtons()
        {
            // Requires the expedition list to be in the same order as when the buttons were built,
            // with no more entries than there are buttons. Only the stored presenter changes; the
            // labels are not rewritten.
            for (int i = 0; i < expeditions.Expeditions.Count; i++)
            {
                var expedition = expeditions.Expeditions[i];
                buttons[i].Expedition = expedition;
            }
        }
    }
}
