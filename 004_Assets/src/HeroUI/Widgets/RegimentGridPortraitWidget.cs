/*
 * Shows one regiment cell in a grid: a localized name label plus a child portrait widget. The
 * child is either a full portrait or a placeholder, depending on the regiment's state. Reload
 * decides whether to rebuild the child, when the regiment differs or none is shown, or to refresh
 * the existing child in place. The cell registers itself as click observer on whichever child it
 * holds and forwards clicks to the callback given in Init. Init must run before Show because
 * loading a portrait uses the factory.
 */
using System;
using HeroUI.Presenter.Objects;
using UnityEngine;

namespace HeroUI.Widgets
{
    public class RegimentGridPortraitWidget : HeroUIWidget, IWidgetClickObserver<RegimentPortraitWidget>, IWidgetClickObserver<RegimentPlaceholderPortraitWidget>
    {
        public UIWidget _Widget;
        public UILabel _NameLabel;
        public Transform _RegimentPortraitContainer;

        /// <summary>
        /// Used by LoadPortrait to create the child portrait widget.
        /// </summary>
        private IUnityResourceInstantiator _uiFactory;
        /// <summary>
        /// The portrait or placeholder child currently shown; null after UnloadCurrentWidget.
        /// </summary>
        private IUIWidget _currentWidget;
        private Action<IRegimentPresenter> _onRegimentTappedCallback;
        /// <summary>
        /// The regiment currently shown. Reload compares its Id to choose between a rebuild and an
        /// in-place refresh.
        /// </summary>
        private IRegimentPresenter _regiment;
        
        /// <summary>
        /// A null callback is allowed; clicks are then ignored.
        /// </summary>
        public void Init(IUnityResourceInstantiator uiFactory, Action<IRegimentPresenter> onRegimentTappedCallback)
        {
            _uiFactory = uiFactory;
            _onRegimentTappedCallback = onRegimentTappedCallback;
        }

        /// <summary>
        /// Disposes the child portrait before the widget itself.
        /// </summary>
        public override void Dispose()
        {
            UnloadCurrentWidget();
            base.Dispose();
        }

        public void Reload(IRegimentPresenter regiment, RegimentDisplayOptions displayOptions)
        {
            // A different id, or nothing shown yet, rebuilds the whole cell. The same id only
            // refreshes the existing child, so the name label is not updated on that path.
            if (_regiment == null || regiment.Id != _regiment.Id)
            {
                Show(regiment, displayOptions);
            }
            else
            {
                ReloadPortrait(regiment, displayOptions);
            }
        }
        
        public void Show(IRegimentPresenter regiment, RegimentDisplayOptions displayOptions)
        {
            SetNameLabel(regiment);
            LoadPortrait(regiment, displayOptions);
            // Assigned last because LoadPortrait calls UnloadCurrentWidget, which resets _regiment
            // to null.
            _regiment = regiment;
        }

        private void SetNameLabel(IRegimentPresenter regiment)
        {
            _NameLabel.text = LocalizationManager.GetLocalizedString(regiment.Name);
        }

        private void ReloadPortrait(IRegimentPresenter regiment, RegimentDisplayOptions displayOptions)
        {
            // Whichever child type is present is refreshed and registers this cell as its click
            // observer again. If there is no child, nothing happens.
            var portraitWidget = (_currentWidget as RegimentPortraitWidget);

            if (portraitWidget != null)
            {
                portraitWidget.Show(regiment, displayOptions, false);
                portraitWidget.RegisterClickObserver(this);
                return;
            }

            var placeholderPortraitWidget = (_currentWidget as RegimentPlaceholderPortraitWidget);

            if (placeholderPortraitWidget != null)
            {
                placeholderPortraitWidget.Show(regiment);
                placeholderPortraitWidget.RegisterClickObserver(this);
            }
        }

        /// <summary>
        /// Replaces any existing child. The new child's GameObject is renamed from the regiment id,
        /// so for example the id archers gives grid_archers.
        /// </summary>
        private void LoadPortrait(IRegimentPresenter regiment, RegimentDisplayOptions displayOptions)
        {
            UnloadCurrentWidget();

            // Both placeholder states, known and unknown, use the placeholder; every other state
            // gets the full portrait.
            var isUnknownRegimentPlaceholder = regiment.State == RegimentState.KnownRegimentPlaceholder || regiment.State == RegimentState.UnknownRegimentPlaceholder;
            if (!isUnknownRegimentPlaceholder)
            {
                // The factory places the full portrait in the container at the origin. The
                // placeholder below is loaded from a path, so it is parented and positioned by
                // hand.
                var portraitWidget = _uiFactory.GetInstance<RegimentPortraitWidget>(_RegimentPortraitContainer, Vector3.zero);
                portraitWidget.transform.localScale = new Vector3(1, 1, 1);
                portraitWidget.Show(regiment, displayOptions, true);
                portraitWidget.RegisterClickObserver(this);
                _currentWidget = portraitWidget; 
            }
            else
            {
                var placeholderPortraitWidget = _uiFactory.CreateInstanceFromPath<RegimentPlaceholderPortraitWidget>(LoadingConstants.REGIMENT_GRID_COMING_SOON_PORTRAIT_WIDGET);
                placeholderPortraitWidget.transform.SetParent(_RegimentPortraitContainer);
                placeholderPortraitWidget.transform.localPosition = Vector3.zero;
                placeholderPortraitWidget.transform.localScale = new Vector3(1, 1, 1);
                placeholderPortraitWidget.Show(regiment);
                placeholderPortraitWidget.RegisterClickObserver(this);
                _currentWidget = placeholderPortraitWidget;
            }

            (_currentWidget as MonoBehaviour).gameObject.name = $"grid_{regiment.Id}";
        }

        private void UnloadCurrentWidget()
        {
            if (_currentWidget != null)
            {
                _currentWidget.Dispose();
                _currentWidget = null;
            }

            // Clearing _regiment here makes the next Reload do a full Show.
            _regiment = null;
        }

        public void HandleOnClicked(RegimentPortraitWidget widget)
        {
            // Forwards the regiment held by the clicked portrait; with no callback the click is
            // dropped.
            if (_onRegimentTappedCallback != null) _onRegimentTappedCallback(widget.Regiment);
        }

        public void HandleOnClicked(RegimentPlaceholderPortraitWidget widget)
        {
            if (_onRegimentTappedCallback != null) _onRegimentTappedCallback(widget._Regiment);
        }
    }
}
