namespace HeroUI.Widgets {
	using UnityEngine;

	/// <summary>
	/// Callers pass the Animation explicitly, because Play has no extension receiver.
	/// </summary>
	public static class AnimationExtensions {
		// Plays the named clip; with keepIfPlaying a clip that is already playing goes on instead of restarting.
		public static void Play(Animation animation, string clipName, bool keepIfPlaying) {
			if (keepIfPlaying && animation.IsPlaying(clipName)) {
				return;
			}
			animation.Play(clipName);
		}
	}
}
