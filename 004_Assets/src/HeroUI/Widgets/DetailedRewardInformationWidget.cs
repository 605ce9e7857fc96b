/*
 * Shows a detail panel for one reward: an item, an upgrade card, a resource, a consumable or a
 * daily-login placeholder. Each Show overload disposes the previous reward widget, hides every
 * label and stat row, and builds a fresh widget under RewardWidgetPivot through the factory given
 * to Init. It then re-enables only the labels it fills, so a resource shows just its name and
 * description. Init must precede any Show, and Show needs Init again after Dispose, because
 * Dispose clears the factory.
 */
using System;
using System.Collections.Generic;
using HeroUI.Presenter;
using HeroUI.Presenter.Objects;
using UnityEngine;

namespace HeroUI.Widgets
{
    public class DetailedRewardInformationWidget : HeroUIWidget
    {
        public UILabel NameLabel;
        public UILabel DescriptionLabel;
        public UILabel RarityLabel;
        public UILabel LevelLabel;
        public UILabel ItemGroupLabel;

        public Transform RewardWidgetPivot;
        public ItemStatWidget[] StatWidgets;

        /// <summary>
        /// When set, these delegates replace the default display options built by the matching
        /// Create method.
        /// </summary>
        public Func<ItemDisplayOptions> ItemDisplayOptionsDelegate;
        public Func<TrainingCardDisplayOptions> TrainingCardDisplayOptionsDelegate;
        public Func<ConsumableDisplayOptions> ConsumableDisplayOptionsDelegate;

        /// <summary>
        /// The widget currently under the pivot; it is disposed before any replacement and on
        /// Dispose.
        /// </summary>
        private IUIWidget _currentRewardWidget;
        private IUnityResourceInstantiator _uiFactory;
        private IViewPresenter _viewPresenter;

        public void Init(IUnityResourceInstantiator uiFactory, IViewPresenter viewPresenter)
        {
            _uiFactory = uiFactory;
            _viewPresenter = viewPresenter;
        }

        /// <summary>
        /// Disposes the base widget first, then the child reward widget, then drops the factory.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            DisposeCurrentRewardWidget();

            _uiFactory = null;
        }

        /// <summary>
        /// With no current widget this only clears the field.
        /// </summary>
        private void DisposeCurrentRewardWidget()
        {
            if (_currentRewardWidget != null)
            {
                _currentRewardWidget.Dispose();
            }

            _currentRewardWidget = null;
        }

        public void Show(IItemPresenter item)
        {
            DisposeCurrentRewardWidget();
            HideEverything();

            var itemWidget = _uiFactory.GetInstance<ItemSlotWidget>(RewardWidgetPivot, Vector3.zero);
            itemWidget.ShowGroup(item, CreateItemDisplayOptions());

            _currentRewardWidget = itemWidget;

            SetName(item.LocalizedName);
            SetDescription(item.LocalizedDescription);
            SetRarityLabel(LocalizationManager.GetLocalizedString(NamingConventions.Localization.Rarity(item.Rarity)));
            // Rarity supplies both the localized label text and a color code that NGUIMath turns
            // into the label color.
            SetRarityColor(NGUIMath.IntToColor(NamingConventions.Assets.RarityColorCode(item.Rarity)));
			// Joins the localized word for Level, a space and the number, e.g. "Level 5".
			SetLevel(LocalizationManager.GetLocalizedString("Level") + " " + item.Level);
			SetItemGroup(LocalizationManager.GetLocalizedString(NamingConventions.Localization.ItemGroup(item.ItemGroup)));

			UpdateStatWidgets(item.AffectedStats);
		}

        /// <summary>
        /// Subclasses or the delegate can override this; the default shows the counter with no
        /// new-item effect.
        /// </summary>
        protected virtual ItemDisplayOptions CreateItemDisplayOptions()
        {
            if(ItemDisplayOptionsDelegate != null) return ItemDisplayOptionsDelegate();

            return new ItemDisplayOptions
            {
                ShowCounter = true,
                NewItem = ItemDisplayOptions.NewItemEffect.NoEffect
            };
        }

        public void Show(IUpgradePresenter upgrade)
        {
            DisposeCurrentRewardWidget();
            HideEverything();

            var cardWidget = _uiFactory.GetInstance<TrainingCardPortraitWidget>(RewardWidgetPivot, Vector3.zero);
            // The card's amount label is turned on before ShowGroup draws the upgrade.
            cardWidget.ShowAmountLabel();
            cardWidget.ShowGroup(upgrade, CreateTrainingCardDisplayOptions());

            _currentRewardWidget = cardWidget;

            SetName(LocalizationManager.GetLocalizedString(upgrade.Name));
            SetDescription(LocalizationManager.GetLocalizedString(upgrade.Description));
            SetRarityLabel(LocalizationManager.GetLocalizedString(NamingConventions.Localization.Rarity(upgrade.Quality)));
            SetRarityColor(NGUIMath.IntToColor(NamingConventions.Assets.RarityColorCode(upgrade.Quality)));

            UpdateStatWidgets(upgrade.AffectedStats);
        }

        protected virtual TrainingCardDisplayOptions CreateTrainingCardDisplayOptions()
        {
            if (TrainingCardDisplayOptionsDelegate != null) return TrainingCardDisplayOptionsDelegate();

            return new TrainingCardDisplayOptions
            {
                ShowCounter = true,
                NewCard = TrainingCardDisplayOptions.NewCardEffect.NoEffect
            };
        }

        public void Show(IResourcePresenter resource)
        {
            DisposeCurrentRewardWidget();
            HideEverything();

            // Resources and consumables are loaded by prefab path rather than by component type.
            // The resource widget is shown with a null first argument and an empty category.
            var resourceWidget = _uiFactory.CreateInstanceFromPath<RewardResourceWidget>(LoadingConstants.REWARD_RESOURCE_WIDGET, RewardWidgetPivot, Vector3.zero);
            resourceWidget.Show(null, resource, string.Empty);

            _currentRewardWidget = resourceWidget;

            // Resources set no rarity, level, group or stats, so those stay hidden by
            // HideEverything.
            SetName(LocalizationManager.GetLocalizedString(resource.TypeName));
            SetDescription(LocalizationManager.GetLocalizedString(resource.Description));
        }

        public void Show(IConsumablePresenter consumable)
        {
            DisposeCurrentRewardWidget();
            HideEverything();

            var widget = _uiFactory.CreateInstanceFromPath<ConsumableWidget>(LoadingConstants.CONSUMABLE_WIDGET, RewardWidgetPivot, Vector3.zero);
            widget.Init(consumable, CreateConsumableDisplayOptions(), null);

            _currentRewardWidget = widget;

            SetName(consumable.LocalizedName);
            SetDescription(consumable.LocalizedDescription);
            SetRarityLabel(LocalizationManager.GetLocalizedString(NamingConventions.Localization.Rarity(consumable.Rarity)));
            SetRarityColor(NGUIMath.IntToColor(NamingConventions.Assets.RarityColorCode(consumable.Rarity)));
        }

        protected virtual ConsumableDisplayOptions CreateConsumableDisplayOptions()
        {
            // By default consumables show a plain amount with their collider disabled.
            if (ConsumableDisplayOptionsDelegate != null) return ConsumableDisplayOptionsDelegate();

            return new ConsumableDisplayOptions
            {
                AmountDisplayOption = ConsumableAmountDisplayOptions.PlainAmount,
                DisableCollider = true,
            };
        }

        /// <summary>
        /// The placeholder builds no widget and shows only a fixed localized description; the
        /// argument is not read.
        /// </summary>
        public void Show(DailyLoginRewardPlaceholderPresenter dummy)
        {
            DisposeCurrentRewardWidget();
            HideEverything();

            SetDescription(LocalizationManager.GetLocalizedString("DailyLoginRewards_PlaceholderDescription"));
        }

        /// <summary>
        /// Turns off all optional rows; each Set method below switches its own label back on when
        /// it writes to it.
        /// </summary>
        private void HideEverything()
        {
            HideStatWidgets();

            NameLabel.gameObject.SetActive(false);
            DescriptionLabel.gameObject.SetActive(false);
            RarityLabel.gameObject.SetActive(false);
            LevelLabel.gameObject.SetActive(false);
            ItemGroupLabel.gameObject.SetActive(false);
        }

        private void HideStatWidgets()
        {
            foreach (var widget in StatWidgets)
            {
                widget.gameObject.SetActive(false);
            }
        }

        private void SetName(string name)
        {
            NameLabel.gameObject.SetActive(true);
            NameLabel.text = name;
        }

        private void SetDescription(string description)
        {
            DescriptionLabel.gameObject.SetActive(true);
            DescriptionLabel.text = description;
        }

        private void SetRarityLabel(string rarity)
        {
            RarityLabel.gameObject.SetActive(true);
            RarityLabel.text = rarity;
        }

        /// <summary>
        /// Also activates the rarity label, so setting only the color still shows it.
        /// </summary>
        private void SetRarityColor(Color color)
        {
            RarityLabel.gameObject.SetActive(true);
            RarityLabel.color = color;
        }

        private void SetLevel(string level)
        {
            LevelLabel.gameObject.SetActive(true);
            LevelLabel.text = level;
        }

        private void SetItemGroup(string itemGroup)
        {
            ItemGroupLabel.gameObject.SetActive(true);
            ItemGroupLabel.text = itemGroup;
        }

        /// <summary>
        /// Stats fill rows in order until the rows run out, e.g. four stats with three rows show
        /// the first three. A null sequence leaves every row hidden.
        /// </summary>
        private void UpdateStatWidgets(IEnumerable<IStatPresenter> stats)
        {
            HideStatWidgets();

            if (stats != null)
            {
                var index = 0;
                foreach (var stat in stats)
                {
                    if (index >= StatWidgets.Length)
                    {
                        break;
                    }

                    StatWidgets[index].gameObject.SetActive(true);

                    var statValue = stat.StringValue;

                    StatWidgets[index].ShowStat(stat.IconName, statValue, stat.ShortTitle);
                    index++;
                }
            }
        }
    }
}
