/*
 * Hands out tooltip widgets of a requested type, which must be a HeroUIWidget implementing
 * ITooltip with a parameterless constructor, optionally given a world position and a path. It also
 * hides the current tooltip or destroys the pool.
 */
using UnityEngine;
using HeroUI.Widgets;

namespace HeroUI.Tooltips {
	public interface ITooltipPool {

		void Destroy();

		void HideCurrentTooltip();

		T CreateTooltipIfNecessary<T>()
			where T : HeroUIWidget, ITooltip, new();

		T CreateTooltipIfNecessary<T>(Vector3 worldPosition)
			where T : HeroUIWidget, ITooltip, new();

		T CreateTooltipIfNecessary<T>(string path, Vector3 worldPosition)
			where T : HeroUIWidget, ITooltip, new();
	}
}
