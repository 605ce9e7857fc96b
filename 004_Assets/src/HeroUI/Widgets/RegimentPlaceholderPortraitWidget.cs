/*
 * Portrait for placeholder regiment slots. It stores the regiment and switches between the unknown
 * and known layouts. The unknown layout puts the regiment's portrait icon on the banner sprite.
 * Any other state gets the known layout, whose icon comes from the grey variant of the portrait
 * atlas.
 */
using HeroUI.Presenter.Objects;
using UnityEngine;

namespace HeroUI.Widgets
{
    public class RegimentPlaceholderPortraitWidget : UIWidget<RegimentPlaceholderPortraitWidget>
    {
        public UISprite _RegimentIconSprite;
        public UISprite _RegimentBannerSprite;
        public GameObject _PlaceholderKnownState;
        public GameObject _PlaceholderUnknownState;

        public IRegimentPresenter _Regiment { get; private set; }

        public void Show(IRegimentPresenter regiment)
        {
            _Regiment = regiment;

            // Any state other than UnknownRegimentPlaceholder, including non-placeholder states,
            // takes the known layout.
            if (regiment.State == RegimentState.UnknownRegimentPlaceholder)
            {
                ShowUnknownState(regiment);
            }
            else
            {
                ShownKnownState(regiment);
            }
        }

        void ShowUnknownState(IRegimentPresenter regiment)
        {
            _PlaceholderUnknownState.SetActive(true);
            _PlaceholderKnownState.SetActive(false);

            _RegimentBannerSprite.atlas = ResourcesManager.Instance.Load<UIAtlas>(regiment.PortraitAtlasPath);
            _RegimentBannerSprite.spriteName = regiment.PortraitIcon;
        }

        void ShownKnownState(IRegimentPresenter regiment)
        {
            _PlaceholderUnknownState.SetActive(false);
            _PlaceholderKnownState.SetActive(true);

            // The atlas path is passed through GetGrey, so known placeholders draw their icon from
            // the grey version of the portrait atlas.
            _RegimentIconSprite.atlas = ResourcesManager.Instance.Load<UIAtlas>(NamingConventions.Assets.GetGrey(regiment.PortraitAtlasPath));
            _RegimentIconSprite.spriteName = regiment.PortraitIcon;
        }
    }
}
