/*
 * Immutable pair of an animation delay and a build-in animation flag, both set only by the
 * constructor.
 */
namespace HeroUI {

	public class AnimationInformation {

		public float Delay { get; private set; }
		public bool ShowBuildInAnimation { get; private set; }

		public AnimationInformation(float delay, bool showBuildInAnimation) {
			Delay = delay;
			ShowBuildInAnimation = showBuildInAnimation;
		}

	}
}
