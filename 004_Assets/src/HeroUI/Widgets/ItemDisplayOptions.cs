/*
 * Holds display switches for an item widget: a default struct has every flag off and NewItem set
 * to ShineLoop, because that is its first value, 0.
 */
using UnityEngine;

namespace HeroUI.Widgets {

	public struct ItemDisplayOptions {

		public bool ReactToFusion;
		public bool DisableCollider;
		public bool KeepImprovementHidden;

		public NewItemEffect NewItem;
		public bool ShowCounter;

		public enum NewItemEffect {
			ShineLoop,
			ShineOnceAndDontSaveAsSeen,
			NoEffect
		}
	}

}
