/*
 * Popup shown when a regiment upgrade set is completed: it loads the regiment portrait, the
 * localized set name and a background texture that is loaded asynchronously with a generic
 * fallback. For each positive completion bonus stat it fills StatWidget and points StatWidgetTween
 * at the matching stat widget of the screen behind. The finishUpgradeSet callback runs once per
 * Show and is then cleared, either in FlashTargetStatWidgets when a positive stat was found or in
 * Close. Close then disposes, which releases the portrait and the background atlas.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using HeroUI.Presenter.Objects;
using HeroUI.Screens.Barracks;

namespace HeroUI.Widgets
{
    public class TrainingCardSetRewardsPopupWidget : UIWidget<TrainingCardSetRewardsPopupWidget>, IPopup
    {
        public RegimentStatWidget StatWidget;
        public TweenTransform StatWidgetTween;
        public Transform PortraitPivot;
        public UILabel SetNameLabel;
        public UISprite RegimentBackground;

        private ARegimentStatWidget targetStatWidget;
        private IUIWidget regimentPortraitWidget;
        private Action finishUpgradeSet;
        /// <summary>
        /// Set once any positive bonus stat is seen; nothing resets it to false.
        /// </summary>
        private bool finishingUpgradeSetShouldWaitForStatAnimation;

        /// <summary>
        /// OnAccept only deactivates the popup; it neither calls finishUpgradeSet nor disposes.
        /// </summary>
        public void OnAccept()
        {
            gameObject.SetActive(false);
        }

        public void Show(IRegimentUpgradeSetPresenter upgradeSet, IRegimentPresenter regiment, IDictionary<StatType, ARegimentStatWidget> statWidgets, IUnityResourceInstantiator uiFactory, Action finishUpgradeSet)
        {
            this.finishUpgradeSet = finishUpgradeSet;

            LoadRegimentPortrait(regiment, uiFactory);
            SetUpgradeSetName(upgradeSet);
            ShowRegimentBackground(regiment);

            // Every positive stat overwrites the target and StatWidget's content, so the last one
            // wins: with +2 attack followed by +1 defense, the popup shows defense and tweens
            // toward the defense widget.
            for (int i = 0; i < upgradeSet.CompletionBonus.Count; i++) {
                var upgrade = upgradeSet.CompletionBonus[i];
                var affectedStats = upgrade.AffectedStats;
                for (int j = 0; j < affectedStats.Count; j++) {
                    var stat = affectedStats[j];
                    if(stat.Value > 0) {
                        finishingUpgradeSetShouldWaitForStatAnimation = true;
                        SelectTweenTransformTarget(statWidgets, stat.Type);
                        StatWidget.SetContent(stat);
                        StatWidget.HideCompareTriangle();
                    }
                }
            }
        }

        private void LoadRegimentPortrait(IRegimentPresenter regiment, IUnityResourceInstantiator uiFactory)
        {
            RegimentPortraitWidget regimentPortraitWidget = uiFactory.GetInstance<RegimentPortraitWidget>(PortraitPivot, Vector3.zero);
            regimentPortraitWidget.Show(regiment, new RegimentDisplayOptions() {
                DisableCollider = true,
                KeepImprovementHidden = true,
                HideRecovering = true,
                ProgressBar = false
            }, false);
            // Kept so that Dispose can release the portrait.
            this.regimentPortraitWidget = regimentPortraitWidget;
        }

        private void ShowRegimentBackground(IRegimentPresenter regiment)
        {
            // The generic atlas and sprite are set first, and the background stays hidden until
            // the regiment texture arrives.
            RegimentBackground.atlas = ResourcesManager.Instance.Load<UIAtlas>(NamingConventions.Paths.RegimentGenericAtlasPath());
            RegimentBackground.spriteName = NamingConventions.Paths.RegimentGenericSprite();
            RegimentBackground.gameObject.SetActive(false);

            ResourcesManager.Instance.LoadAsync<Texture>(regiment.RegimentAtlasPath, (texture) => {
                // The this != null check uses Unity's destroyed-object comparison, because the
                // popup may be gone before the load finishes; a failed load falls back to the
                // generic texture.
                if (texture != null && this != null && RegimentBackground != null) {
                    RegimentBackground.gameObject.SetActive(true);
                    RegimentBackground.atlas.spriteMaterial.mainTexture = texture;
                    RegimentBackground.atlas.MarkAsChanged();
                } else {
                    ResourcesManager.Instance.LoadAsync<Texture>(NamingConventions.Paths.RegimentGenericTexture(), (textureEmpty) => {
                        if (textureEmpty != null && this != null && RegimentBackground != null) {
                            RegimentBackground.atlas.spriteMaterial.mainTexture = textureEmpty;
                            RegimentBackground.atlas.MarkAsChanged();
                        }
                    }, true);
                }
            }, true);
        }

        private void SetUpgradeSetName(IRegimentUpgradeSetPresenter upgradeSet)
        {
            SetNameLabel.text = LocalizationManager.GetLocalizedString(upgradeSet.Name);
        }

        public override void Dispose()
        {
            if (regimentPortraitWidget != null) {
                regimentPortraitWidget.Dispose();
                regimentPortraitWidget = null;
            }

            // The atlas reference is cleared before UnloadUnusedAssets so the atlas no longer
            // counts as used by this sprite.
            if (RegimentBackground.atlas != null) {
                UIAtlas atlas = RegimentBackground.atlas;
                RegimentBackground.atlas = null;
                Resources.UnloadUnusedAssets();
            }

            base.Dispose();
        }

        public void UnparentStatWidget()
        {
            // Reparenting keeps the world position, and ParentHasChanged lets the NGUI widget
            // update whatever depends on its parent.
            StatWidgetTween.transform.SetParent(transform, true);
            var widget = StatWidgetTween.GetComponent<UIWidget>();
            if (widget != null) {
                widget.ParentHasChanged();
            }
        }

        public void FlashTargetStatWidgets()
        {
            // The callback is cleared after running, so a later Close does not call it a second
            // time.
            if(finishingUpgradeSetShouldWaitForStatAnimation && finishUpgradeSet != null) {
                finishUpgradeSet();
                finishUpgradeSet = null;
            }

            if(targetStatWidget != null) {
                targetStatWidget.ShowFlash();
            }
        }

        public void HandleOnAllAnimationsFinished()
        {
            Close();
        }

        private void SelectTweenTransformTarget(IDictionary<StatType, ARegimentStatWidget> statWidgets, StatType statType)
        {
            // For an unknown stat type the previous target and the tween end point stay unchanged.
            if(statWidgets.ContainsKey(statType)) {
                targetStatWidget = statWidgets[statType];
                StatWidgetTween.to = targetStatWidget.CenterTransform;
            } else {
                DebugLog.Warning("Card set rewards popup - No stat widgets for type {0} known.", statType);
            }
        }

        public void Close()
        {
            // The callback runs here if it is still pending, for example when no positive stat
            // existed or no flash has happened yet.
            if(finishUpgradeSet != null) {
                finishUpgradeSet();
                finishUpgradeSet = null;
            }
            Dispose();
        }

        public bool IsShown {
            get {
                // Counts as shown only when active in the hierarchy, not merely when active
                // itself.
                return gameObject != null && gameObject.activeInHierarchy;
            }
        }

        public bool CanCloseWithBackButton {
            get { return true; }
        }
    }
}
