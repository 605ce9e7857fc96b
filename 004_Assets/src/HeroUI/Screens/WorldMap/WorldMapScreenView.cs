/*
 * World map screen whose visibility is switched by activating or deactivating its GameObject in
 * OnShow and OnHide. Show is overridden empty, so the call from Start changes nothing.
 */
using HeroUI.Presenter;
using HeroUI.Widgets;
using UnityEngine;
using HeroUI.Presenter.Objects;

namespace HeroUI.Screens.WorldMap
{
    public class WorldMapScreenView : BaseScreenView
    {
        public WorldMapScreenView() {
        }

        protected void Start()
        {
            Show();
        }

        public override void Show() {

        }


        protected override void OnShow()
        {
            gameObject.SetActive(true);
        }

        protected override void OnHide()
        {
            gameObject.SetActive(false);
        }
    }
}
