/*
 * View behind the regiment grid screen. It holds references to the grid, title, borders,
 * backgrounds and recover-all button, and shows only the border and background that match the grid
 * type. A recover-all click is forwarded to whatever handler the screen assigned. Its OnShow and
 * OnHide overrides just toggle the object's active state. A one-shot callback can also be queued
 * to run on the next LateUpdate.
 */
using System;
using HeroUI.Presenter.Objects;
using HeroUI.Widgets;
using UnityEngine;

namespace HeroUI.Screens.RegimentGrid
{
    public class RegimentGridScreenView : BaseScreenView
	{
        public global::UIWidget _MainWidget;
        public UILabel _TitleLabel;
		public UIGrid _Grid;

		public GameObject BarracksBorder;
		public GameObject DrillSergeantBorder;
		public GameObject BarracksBackground;
		public GameObject DrillSergeantBackground;

		public Transform BarracksAnchorPoint;
        public Transform End;
		
		public ButtonWithCostWidget RecoverAll;

		private Action _onLateUpdateCallback;

		public Action OnRecoverAll { get; set; }

        public TweenTransform TweenTransition;

        protected override void OnShow()
        {
            gameObject.SetActive(true);
        }

        protected override void OnHide()
        {
            gameObject.SetActive(false);
        }

		public void Init(IUnityResourceInstantiator uiFactory, RegimentGridType type)
		{
			LoadRegimentGridPortraitWidgetPrefab();

			// Barracks and DrillSergeant each activate exactly one border and one background; any
			// other type leaves all four inactive.
			BarracksBorder.SetActive(type == RegimentGridType.Barracks);
			DrillSergeantBorder.SetActive(type == RegimentGridType.DrillSergeant);

			BarracksBackground.SetActive(type == RegimentGridType.Barracks);
			DrillSergeantBackground.SetActive(type == RegimentGridType.DrillSergeant);
		}

		public void CleanUp()
		{
			ClearRegiments();
		}

		public void SetRegiments(IRegimentPresenter[] regiments, IRegimentPlaceholderPresenter[] regimentPlaceholders)
		{
		}

		public void ClearRegiments()
		{
		}

		public void LoadRegimentGridPortraitWidgetPrefab()
		{
			// The returned prefab is not stored; the call only loads it ahead of portrait
			// creation.
			ResourcesManager.Instance.Load<RegimentGridPortraitWidget>(LoadingConstants.REGIMENT_GRID_PORTRAIT_WIDGET);
		}

		public void SetLateUpdateCallback(Action onLateUpdateCallback)
		{
			_onLateUpdateCallback = onLateUpdateCallback;
		}

		public void CleatLateUpdateCallback()
		{
			_onLateUpdateCallback = null;
		}

		private void LateUpdate()
		{
			if (_onLateUpdateCallback != null)
			{
				_onLateUpdateCallback();
				// The callback is cleared after it runs, so it fires once. A new callback set from
				// inside it is wiped by this line.
				_onLateUpdateCallback = null;
			}
		}

		public void OnRecoverAllClick()
		{
			if (OnRecoverAll != null)
			{
				OnRecoverAll ();
			}
		}

		public void UpdateRecoverAllButton(IRegimentCollection regimentCollection)
		{
			// A null collection leaves both the cost and the label untouched.
			if(regimentCollection == null)
			{
				return;
			}

			// Without recovery data, the cost display keeps its previous value but the label is
			// still set.
			if(regimentCollection.Recovery != null)
			{
				RecoverAll.SetCostPresenter(regimentCollection.Recovery.InstantFinishCost);
			}

			RecoverAll.Label.text = LocalizationManager.GetLocalizedString("Barracks_RecoverAll");
		}
    }
}
