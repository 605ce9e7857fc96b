/*
 * Holds display switches for a training card widget: a default struct has every flag off and
 * NewCard set to ShineLoop, its first value.
 */
using UnityEngine;

namespace HeroUI.Widgets {

	public struct TrainingCardDisplayOptions {
		public bool DisableCollider;
		public bool KeepImprovementHidden;

		public bool ShowCounter;
		public bool IsSlot;

		public NewCardEffect NewCard;

		public enum NewCardEffect {
			ShineLoop,
			ShineOnceAndDontSaveAsSeen,
			NoEffect
		}
	}

}
