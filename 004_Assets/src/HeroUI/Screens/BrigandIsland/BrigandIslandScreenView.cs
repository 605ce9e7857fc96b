/*
 * Main island screen view. It is a base screen view that switches its own game object on show and
 * hide, holds the sub-page anchor and the two character objects the controller uses, and exposes a
 * close callback. The laughing labels are turned on together and turned off one at a time.
 */
using System;

using UnityEngine;

using HeroUI.Presenter;
using HeroUI.Presenter.Objects;
using HeroUI.Screens.BrigandIsland;
using HeroUI.Screens.BrigandIsland.Widgets;

namespace HeroUI.Screens.BrigandIsland
{
    public class BrigandIslandScreenView : BaseScreenView
    {
        public Transform SubPageAnchor;

        public UISprite Background;

        public UILabel[] Laughing;

        public Color AssaultColor;
        public Color ClosedColor;

        public GameObject Jerrika;
        public GameObject Gillie_SpyGlass;

        public System.Action OnClose { get; set; }

        protected override void OnShow()
        {
            NGUITools.SetActive(gameObject, true);
        }

        protected override void OnHide()
        {
            NGUITools.SetActive(gameObject, false);
        }

        public void Setup(INetworkStatusPresenter networkStatus)
        {
        }

        /// <summary>
        /// Expects at least three labels in Laughing, since indices 0 to 2 are used directly.
        /// </summary>
        public void MakeJerrikaLaugh()
        {
            Laughing[0].gameObject.SetActive(true);
            Laughing[1].gameObject.SetActive(true);
            Laughing[2].gameObject.SetActive(true);
        }      

        public void StopLaughingFirst()
        {
            Laughing[0].gameObject.SetActive(false);
        }

		public void StopLaughingSecond()
        {
            Laughing[1].gameObject.SetActive(false);
        }

		public void StopLaughingThird()
        {
            Laughing[2].gameObject.SetActive(false);
        }

        /// <summary>
        /// Does nothing when no close callback is assigned.
        /// </summary>
        public void HandleOnClose()
        {
            if (OnClose != null)
            {
                OnClose();
            }
        }
    }
}
