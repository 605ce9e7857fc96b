/*
 * A single switch that hides the selection frame of an item equip widget, off by default.
 */
using HeroUI.Widgets;

namespace HeroUI.Widgets {
	public struct ItemEquipWidgetDisplayOptions {
		public bool HideSelectionFrame;
	}
}
