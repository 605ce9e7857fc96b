/*
 * Holds two display switches for a cost button, and both are false in a default struct.
 */
using UnityEngine;

namespace HeroUI.Widgets {

	public struct ButtonWithCostWidgetDisplayOptions {

		public bool ShowAdditionalLabel;
		public bool Show_Free_LabelWhenCostIsFree;
	}

}
