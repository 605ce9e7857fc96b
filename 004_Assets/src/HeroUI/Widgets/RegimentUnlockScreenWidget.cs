/*
 * Shows the popup that announces a newly unlocked regiment. Show stores the close callback and
 * disposes rows left from an earlier showing. It then plays the unlock cinematic for the regiment
 * id and fills the portrait, name and class labels, description, decimation target list and
 * background. The background texture is loaded at once when it is among the base assets; otherwise
 * it is loaded asynchronously, with a generic texture as the fallback. Closing, from the button or
 * through IPopup.Close, disposes the screen and then runs the callback once.
 */
using Hero.Controllers;
using HeroUI.Presenter;
using HeroUI.Presenter.Objects;
using UnityEngine;
using System;
using System.Collections.Generic;

namespace HeroUI.Widgets
{
    public class RegimentUnlockScreenWidget : ASkippableScreen, IPopup 
    {
        public Transform PortraitPivot;
        public UILabel RegimentNameLabel;
        public UILabel ClassLabel;
        public UILabel DescriptionLabel;
        public UITable DecimationTable;
        public UISprite RegimentBackground;

        /// <summary>
        /// Invoked by HandleOnClosedButtonClicked and then cleared, so a second close does not call
        /// it again.
        /// </summary>
        private Action onWidgetClosed;
        /// <summary>
        /// Decimation target rows created by ShowDecimationBonusTargets; ClearAllWidgets disposes
        /// them and empties the list.
        /// </summary>
        private List<IUIWidget> widgets = new List<IUIWidget>();

        public void Show(IRegimentPresenter regiment, Action onWidgetClosed, IActionPresenter actionPresenter, IUnityResourceInstantiator uiFactory)
        {
            this.onWidgetClosed = onWidgetClosed;

            // Needed when Show runs again on the same screen, otherwise rows from the previous
            // regiment would stay in the table.
            ClearAllWidgets();

            actionPresenter.PlayCinematic(NamingConventions.Assets.UnlockedRegimentCinematicId(regiment.Id));

            ShowRegimentPortrait(regiment, uiFactory);
            ShowRegimentName(regiment);
            ShowClassName(regiment);
            ShowDescription(regiment);
            ShowDecimationBonusTargets(regiment, uiFactory);
            ShowRegimentBackground(regiment);
        }

        public override void Dispose()
        {
            ClearAllWidgets();
            // Resources.UnloadUnusedAssets frees loaded assets that nothing references any more;
            // it is only requested when the background sprite has an atlas.
            if (RegimentBackground.atlas != null)
            {
                Resources.UnloadUnusedAssets();
            }
            base.Dispose();
        }

        private void ShowRegimentPortrait(IRegimentPresenter regiment, IUnityResourceInstantiator uiFactory)
        {
            RegimentPortraitWidget regimentPortrait = uiFactory.GetInstance<RegimentPortraitWidget>(PortraitPivot, Vector3.zero);
            // The portrait is non-interactive (collider disabled), hides improvements and the
            // progress bar, and is then forced into the Active visual state.
            RegimentDisplayOptions options = new RegimentDisplayOptions
            {
                DisableCollider = true,
                KeepImprovementHidden = true,
                ProgressBar = false,
            };
            regimentPortrait.Show(regiment, options);
            regimentPortrait.SetState(RegimentVisualState.Active);
        }

        private void ShowRegimentName(IRegimentPresenter regiment)
        {
            RegimentNameLabel.text = LocalizationManager.GetLocalizedString(regiment.Name);
        }

        private void ShowClassName(IRegimentPresenter regiment)
        {
            var localized = LocalizationManager.GetLocalizedString(regiment.ClassName);
            // The localized class name is inserted into the localized format string stored under
            // the key Barracks_UnitUnlockScreen_Class.
            ClassLabel.text = LocalizationManager.GetLocalizedStringWithFormat("Barracks_UnitUnlockScreen_Class", localized);
        }

        private void ShowDescription(IRegimentPresenter regiment)
        {
            var localized = LocalizationManager.GetLocalizedString(regiment.Description);
            DescriptionLabel.text = localized;
        }

        private void ShowDecimationBonusTargets(IRegimentPresenter regiment, IUnityResourceInstantiator uiFactory)
        {
            // Each target gets one DecimateTargetDescriptionWidget parented to the table and
            // tracked in widgets; Reposition lays the rows out, so it has to run after all of them
            // are added.
            foreach (IDecimatePresenter target in regiment.DecimateTargets)
            {
                var instance = uiFactory.GetInstance<DecimateTargetDescriptionWidget>(DecimationTable.transform);
                instance.Show(target);
                widgets.Add(instance);
            }
            DecimationTable.Reposition();
        }

        private void ShowRegimentBackground(IRegimentPresenter regiment)
        {
            DebugLog.Debug("ShowRegimentBackground atlas= {0}, sprite={1}", RegimentBackground.atlas, RegimentBackground.spriteName);

            // The texture is set on the atlas material, not on the sprite itself, and
            // MarkAsChanged makes NGUI refresh whatever draws from that atlas.
            if (ResourcesManager.Instance.IsAssetInBase(regiment.RegimentAtlasPath))
            {
                RegimentBackground.atlas.spriteMaterial.mainTexture = ResourcesManager.Instance.Load<Texture>(regiment.RegimentAtlasPath);
                RegimentBackground.atlas.MarkAsChanged();
            }
            else
            {
                // Hidden until the load completes, so the sprite is not drawn with whatever
                // texture the atlas material currently holds.
                RegimentBackground.gameObject.SetActive(false);

                ResourcesManager.Instance.LoadAsync<Texture>(regiment.RegimentAtlasPath, (texture) =>
                {
                    // this != null and RegimentBackground != null use Unity's destroyed-object
                    // check, so a callback arriving after the screen is destroyed does not touch
                    // it.
                    if ((texture != null) && (this != null) && (RegimentBackground != null))
                    {
                        DebugLog.Debug("ShowRegimentBackground texture= {0}", texture);
                        RegimentBackground.gameObject.SetActive(true);
                        RegimentBackground.atlas.spriteMaterial.mainTexture = texture;
                        RegimentBackground.atlas.MarkAsChanged();
                    }
                    else
                    {
                        DebugLog.Debug("ShowRegimentBackground ERROR. defaulting to empty texture");
                        // Reached both when the load fails and when the screen is gone; the
                        // fallback load repeats the same checks before applying the generic
                        // texture.
                        ResourcesManager.Instance.LoadAsync<Texture>(NamingConventions.Paths.RegimentGenericTexture(), (textureEmpty) =>
                        {
                            if ((textureEmpty != null) && (this != null) && (RegimentBackground != null))
                            {
                                RegimentBackground.gameObject.SetActive(true);
                                RegimentBackground.atlas.spriteMaterial.mainTexture = textureEmpty;
                                RegimentBackground.atlas.MarkAsChanged();
                            }
                        });
                    }
                });
            }
        }

        private void ClearAllWidgets()
        {
            foreach (var widget in widgets)
            {
                widget.Dispose();
            }
            widgets.Clear();
        }

        public void HandleOnClosedButtonClicked()
        {
            Dispose();
            if (onWidgetClosed != null)
            {
                onWidgetClosed();
                onWidgetClosed = null;
            }
        }

        #region IPopup

        public void Close()
        {
            HandleOnClosedButtonClicked();
        }

        public bool IsShown
        {
            // gameObject != null uses Unity's destroyed check, and activeInHierarchy is false
            // whenever any parent is inactive.
            get { return gameObject != null && gameObject.activeInHierarchy; }
        }

        public bool CanCloseWithBackButton
        {
            get { return true; }
        }

        #endregion
    }
}
