/*
 * Keeps at most one tooltip on screen and turns taps into show, hide or toggle. Each create call
 * first checks whether the object under the current NGUI touch caused the visible tooltip, and
 * then hides the current one. A second tap on the same object therefore returns null and leaves
 * nothing shown. A UICamera click handler hides the tooltip when a tap lands on anything else, and
 * Destroy removes that handler.
 */
using HeroUI.Tooltips;
using System.Collections.Generic;
using UnityEngine;

namespace HeroUI.Tooltips
{
    public class TooltipPool : ITooltipPool
    {
        private List<HeroUIWidget> objectsWithTooltips = new List<HeroUIWidget>();
        private GameObject objectCausingTooltip;
        private ITooltip currentTooltip;
        private IUnityResourceInstantiator uiFactory;
        private Transform __tooltipContainer;

        public TooltipPool(IUnityResourceInstantiator uiFactory)
        {
            // Subscribing to a static event means the event keeps this pool referenced until
            // Destroy unsubscribes.
            UICamera.onClick += HandleOnUITapped;
            this.uiFactory = uiFactory;
        }

        /// <summary>
        /// Created lazily from the container prefab under the UI root on first use. It is created
        /// again if that object was destroyed, because destroyed Unity objects compare equal to
        /// null.
        /// </summary>
        private Transform tooltipContainer
        {
            get
            {
                if(__tooltipContainer == null)
                {
                    var prefab = ResourcesManager.Instance.Load(LoadingConstants.TOOLTIP_CONTAINER) as GameObject;
                    __tooltipContainer = UiUtils.DuplicateIntoUIRoot<Transform>(prefab.transform);
                }
                return __tooltipContainer;
            }
        }

        public void HideCurrentTooltip()
        {
            DisposeCurrentlyDisplayedTooltip();
        }

        public void Destroy()
        {
            UICamera.onClick -= HandleOnUITapped;
            DisposeCurrentlyDisplayedTooltip();
			objectsWithTooltips.Clear();
            uiFactory = null;
        }

		public T CreateTooltipIfNecessary<T>(string path, Vector3 worldPosition) where T : HeroUIWidget, ITooltip, new()
		{
			// Read before disposing, because disposal clears objectCausingTooltip.
			bool isDoubleTap = IsTooltipForObjectHitAlreadyVisible();

			DisposeCurrentlyDisplayedTooltip();

			if (isDoubleTap)
			{
				return null;
			}

			T tooltip = uiFactory.CreateInstanceFromPath<T>(path, tooltipContainer);
			// Remembered so that the next tap on the same object counts as a second tap.
			objectCausingTooltip = UICamera.currentTouch != null ? UICamera.currentTouch.current : null;
			currentTooltip = tooltip;

			if(tooltip != null)
			{
				tooltip.transform.position = worldPosition;
			}

			return tooltip;
		}

		public T CreateTooltipIfNecessary<T>(Vector3 worldPosition) where T : HeroUIWidget, ITooltip, new()
        {
			T tooltip = CreateTooltipIfNecessary<T>();

            if (tooltip != null)
            {
                tooltip.transform.position = worldPosition;
            }

			return tooltip;
        }

        public T CreateTooltipIfNecessary<T>() where T : HeroUIWidget, ITooltip, new()
        {
			bool isDoubleTap = IsTooltipForObjectHitAlreadyVisible();

			DisposeCurrentlyDisplayedTooltip();

			if (isDoubleTap)
			{
				return null;
			}

			T tooltip = uiFactory.GetInstance<T>(tooltipContainer);
			objectCausingTooltip = UICamera.currentTouch != null ? UICamera.currentTouch.current : null;
			currentTooltip = tooltip;

			return tooltip;
        }

        private bool IsTooltipForObjectHitAlreadyVisible()
        {
            return objectCausingTooltip != null && UICamera.currentTouch != null && objectCausingTooltip == UICamera.currentTouch.current;
        }

        /// <summary>
        /// A tap on the tooltip's own source is left for the create call to toggle.
        /// </summary>
        private void HandleOnUITapped(GameObject objectHit)
        {
            if (!IsTooltipForObjectHitAlreadyVisible())
            {
                DisposeCurrentlyDisplayedTooltip();
            }
        }

        private void DisposeCurrentlyDisplayedTooltip()
        {
            if (currentTooltip != null)
            {
                currentTooltip.Hide();
            }

            objectCausingTooltip = null;
            currentTooltip = null;
        }
    }
}
