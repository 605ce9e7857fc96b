/*
 * Shows the information panel for a point of interest on the world map, with a battle button that
 * leads to the mission briefing when a reachable mission exists. The panel is created once and
 * reused. Each entry pans the camera to the shire, swaps in the point's image, toggles the title
 * markers, looks up the mission, and sets the localized title and description. Hiding deselects
 * the 3D indicator and, while the panel is active, hides it and opens the world map. OnExit and
 * the close button both go through Hide.
 */
using System;

using HeroUI.Presenter;
using HeroUI.Presenter.Observers;
using HeroUI.Presenter.Objects;

using UnityEngine;
using HeroUI.Settings.Views;

namespace HeroUI.Screens.WorldMap
{
    public class PointOfInterestScreen : IUIStateHandler<PointOfInterest>
    {
        private IUnityResourceInstantiator uiFactory;
        IActionPresenter actionPresenter;
        IUIExecutor executor;
        
        private PointOfInterestScreenView _view;
        private IViewPresenter _viewPresenter;
        PointOfInterest _poi;
        /// <summary>
        /// Mission found for the point's shire on the last entry, or null. GoToBattle opens its
        /// briefing.
        /// </summary>
        IMissionPresenter _possibleMission;
        GameObject poiImage;
        
	    public PointOfInterestScreen(IUIExecutor executor, IActionPresenter actionPresenter, IViewPresenter viewPresenter, IUnityResourceInstantiator uiFactory)
        {
            this.executor = executor;
            this.actionPresenter = actionPresenter;
            this.uiFactory = uiFactory;
            _viewPresenter = viewPresenter;
        }

        private void ShowScreen ()
        {
            CreateViewIfNull ();
            _view.Show ();
        }

        public void Hide ()
        {
            _viewPresenter.WorldMap3DActions.DeselectCurrent3DIndicator ();

            if (!_view.gameObject.activeInHierarchy) {
                return;
            }
            _view.Hide ();
            executor.OpenWorldMap ();
        }

        public void OnExit (bool IsReentry)
        {
            Hide();
        }

        public bool CloseRequest ()
        {
            return true;
        }
        
        /// <summary>
        /// Hides first, which opens the world map, then opens the briefing for the stored mission.
        /// </summary>
        private void GoToBattle ()
        {
            Hide ();
            executor.OpenMissonBriefing(_possibleMission);
        }

        public void OnEntryWithArguments (PointOfInterest poi)
        {
            _poi = poi;
            ShowScreen ();
            PanToShire (poi);
            UpdatePoiImage (poi);
            SetTitle (poi);
            // The description key is POI_, the id, then _description, with _defeated appended for
            // a defeated mission. For example, id Boss1 gives POI_Boss1_description or
            // POI_Boss1_description_defeated.
            var descriptionKey = "POI_" + poi.Id + "_description";

            // Points without a shire get no mission lookup, no indicator selection and a hidden
            // battle button.
            if(_poi.ShireId != null)
            {
                _possibleMission = _viewPresenter.GetMission(_poi.ShireId);
                _viewPresenter.WorldMap3DActions.Select3DIndicator(_poi.ShireId);
                // The battle button is shown only for a mission that exists and is reachable.
                _view.BattleButton.gameObject.SetActive(_possibleMission != null && _possibleMission.IsReachable);
                
                if (_poi.IsMissionDefeated)
                {
                    descriptionKey += "_defeated";
                }
            }
            else
            {
                _view.BattleButton.gameObject.SetActive(false);
            }

            _view.DescriptionLabel.text = LocalizationManager.GetLocalizedString(descriptionKey);
            _view.TitleLabel.text = LocalizationManager.GetLocalizedString("POI_" + poi.Id + "_title");
        }

        private void CreateViewIfNull ()
        {
            if (_view != null) {
                return;
            }
            GameObject viewObject = UnityEngine.Object.Instantiate (
                                        ResourcesManager.Instance.Load (LoadingConstants.POI_INFO_PANEL)
                                    ) as GameObject;
            viewObject.transform.SetParent (UiUtils.RootPanel.transform, false);
            viewObject.SetActive (true);

            _view = viewObject.GetComponent<PointOfInterestScreenView> ();

            _view.OnClose += Hide;
            _view.OnBattle += GoToBattle;
        }

        /// <summary>
        /// Destroys the image from the previous entry before instantiating the one for this point,
        /// so at most one image sits in the panel.
        /// </summary>
        public void UpdatePoiImage(PointOfInterest poi)
        {

            if (poiImage != null) {
                UnityEngine.Object.Destroy (poiImage);
                poiImage = null;
            }
            poiImage = UnityEngine.Object.Instantiate (ResourcesManager.Instance.Load(LoadingConstants.GetDynamicPoiPath(poi))) as GameObject;
            ReparentWidgetIntoPOI (poiImage.transform);

            poiImage.SetActive (true);
        }

        /// <summary>
        /// Parents the widget under the panel's image widget, then resets local position and scale
        /// to identity so the prefab's own offsets do not carry over.
        /// </summary>
        public void ReparentWidgetIntoPOI (Transform widget)
        {
            widget.transform.SetParent (_view.ImageWidget.transform);
            widget.localPosition = Vector3.zero;
            widget.localScale = Vector3.one;
        }

        public void PanToShire (PointOfInterest poi)
        {
            var zoom = CameraUtils.ZoomPosition ();
            var focusPosition = new Vector2 (0.525f, 0.425f);
            ((WorldMapLoader)GameFlowManager._GameLoader)._WorldMapController.FocusShire(poi.ShireId, zoom, focusPosition);
        }

        /// <summary>
        /// Turns on exactly one of the four markers for the listed ids: player for SkyArch,
        /// Dewport, Harbor and GateToPvP; brigand for BrigandIsland; enemy for the three bosses;
        /// and merchant for DwarfMerchant. Any other id leaves the markers as a previous entry set
        /// them.
        /// </summary>
        public void SetTitle (PointOfInterest poi)
        {
            if (poi.Id == "SkyArch" || poi.Id == "Dewport" || poi.Id == "Harbor" || poi.Id == "GateToPvP") {
                _view.isPlayer.SetActive(true);
                _view.isEnemy.SetActive(false);
                _view.isBrigand.SetActive(false);
                _view.isMerchant.SetActive(false);
            } else if (poi.Id == "BrigandIsland") {
                _view.isPlayer.SetActive(false);
                _view.isEnemy.SetActive(false);
                _view.isBrigand.SetActive(true);
                _view.isMerchant.SetActive(false);
            } else if (poi.Id == "Boss1") {
                _view.isPlayer.SetActive(false);
                _view.isEnemy.SetActive(true);
                _view.isBrigand.SetActive(false);
                _view.isMerchant.SetActive(false);
            } else if (poi.Id == "Boss2") {
                _view.isPlayer.SetActive(false);
                _view.isEnemy.SetActive(true);
                _view.isBrigand.SetActive(false);
                _view.isMerchant.SetActive(false);
            } else if (poi.Id == "Boss3") {
                _view.isPlayer.SetActive(false);
                _view.isEnemy.SetActive(true);
                _view.isBrigand.SetActive(false);
                _view.isMerchant.SetActive(false);
            } else if(poi.Id == "DwarfMerchant") {
                _view.isPlayer.SetActive(false);
                _view.isEnemy.SetActive(false);
                _view.isBrigand.SetActive(false);
                _view.isMerchant.SetActive(true);
            }
        }
        
        /// <summary>
        /// Attaches a follower component, adding it if missing, that tracks the scene object named
        /// by the shire id plus _Collision.
        /// </summary>
        private void Follow (PointOfInterest poi)
        {
            var followComponent = _view.gameObject.GetComponent<UIObjectFollower>();
            if (followComponent == null)
                followComponent = _view.gameObject.AddComponent<UIObjectFollower>();

            GameObject poiCollision = GameObject.Find(poi.ShireId  + "_Collision");
            followComponent.Init(poiCollision.transform, Vector3.zero, Vec2.zero, false);
        }

        public void Dispose ()
        {
        }
    }
}
