/*
 * Drives a world map button for a province that can be explored or discovered. The controller sets
 * one of three modes. SetExplorable shows the province title, exploration duration and explore
 * icon, and records the id. SetDiscoverable shows a generic discover text without time or icon.
 * SetTime shows a continue text with the remaining time. On click, the OnClick callback fires
 * first, and then a tracking event is sent, but only if a province id was recorded.
 */
using System;
using UnityEngine;

namespace HeroUI.Widgets
{
    public class ProvinceExplorationHandler : HeroUIWidget
    {
        public UIObjectFollower _objectFollower;
        public NetworkOperationUIButton _Button;
        public UILabel _Label;
        public UISprite _LabelBackground;
        public UILabel _Time;
        public UISprite _Explore;

        public Action OnClick;

        private string _proviceId;
        private bool _trackAsDiscover;

        public void HandleOnClicked()
        {
            if (this.OnClick != null)
            {
                this.OnClick();
            }

            // Only SetExplorable records an id, so without it clicks still invoke OnClick but send
            // no tracking event.
            if (_proviceId == null)
            {
                Alsanor.Services.ErrorAnalytics.Log.Warning("Clicked to Explore/Discover provice but no id set");
                return;
            }

            // The flag comes from the last SetExplorable or SetDiscoverable call; SetTime leaves
            // it unchanged.
            if (_trackAsDiscover)
                Hero.Tracking.OnrampFunnel.TrackDiscoverExploreProvice(_proviceId); 
            else
                Hero.Tracking.OnrampFunnel.TrackTapExploreProvice(_proviceId);
        }

        public void SetExplorable(Presenter.Objects.IProvincePresenter province)
        {
            // ExplorationDuration is treated as seconds and turned into display text.
            var durationString = StringUtils.TransformSecondsIntoTimeString(province.ExplorationDuration);

            _Label.gameObject.SetActive(true);
            _Time.gameObject.SetActive(true);
            _Explore.gameObject.SetActive(true);
            _Label.text = LocalizationManager.GetLocalizedString(NamingConventions.Localization.ProvinceTitle(province.Id));
            this._LabelBackground.spriteName = "map_indicator_button_finish";

            _Time.text = durationString;

            _proviceId = province.Id;
            this._trackAsDiscover = false;
        }

        public void SetDiscoverable()
        {
            _Label.gameObject.SetActive(true);
            _Time.gameObject.SetActive(false);
            _Explore.gameObject.SetActive(false);
            _Label.text = LocalizationManager.GetLocalizedString("World_Map_Button_Discover_Province_Text");
            this._LabelBackground.spriteName = "map_indicator_button_finish";

            this._trackAsDiscover = true;
        }

        public void SetTime(int remainingSeconds, Presenter.Objects.ICostPresenter instantFinishCost)
        {
            var durationString = StringUtils.TransformSecondsIntoTimeString(remainingSeconds);

            _Time.gameObject.SetActive(true);
            _Label.gameObject.SetActive(true);
            _Explore.gameObject.SetActive(true);
            _Label.text = LocalizationManager.GetLocalizedString("WorldMap_ProvinceExploration_Continue_Button");
            this._LabelBackground.spriteName = "map_indicator_button_finish";

            _Time.text = durationString;
        }

        public void FollowObject(Transform target)
        {
            // Zero offsets pin the widget to the target's own position.
            this._objectFollower.Init(target, Vec3.zero, Vec2.zero, false);
        }

        public void SetNetworkStatusPresenter(Presenter.Objects.INetworkStatusPresenter networkStatus)
        {
            // The button itself reacts to network status changes from this presenter.
            _Button.ListenOnNetworkStatus(networkStatus);
        }
    }
}
