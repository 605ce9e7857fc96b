/*
 * Defines the visual states and display options of a regiment widget, and a default options struct
 * has every switch off.
 */
using System;
using UnityEngine;

namespace HeroUI.Widgets {

	public enum RegimentVisualState {
		Active,
		Recovering,
		Locked,
		Unlockable,
		OnExpedition,
		none
	}

	public struct RegimentDisplayOptions {
		public bool ProgressBar;
		public bool DisableCollider;
		public bool KeepImprovementHidden;
		public bool HideRecovering;
		public bool ShowShardProgress;
		public RegimentImprovementType ImprovementType;
		public bool RefreshOnGoldChange;
	}

	/// <summary>
	/// Bit flags: Item | Promotion is 5, and the default value 0 selects no kind.
	/// </summary>
	[Flags]
	public enum RegimentImprovementType {
		Item = 1 << 0,

		Upgrade = 1 << 1,

		Promotion = 1 << 2
	}
}
