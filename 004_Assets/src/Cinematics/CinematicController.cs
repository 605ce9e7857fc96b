/*
 * Appends ".mp4" to a cinematic name and streams that video through ResourcesManager.
 */
namespace Cinematics {
    public class CinematicController {
        public CinematicController() {
        }

	const string VIDEO_EXTENSION = ".mp4";
	public void Play(string filename){
		filename += VIDEO_EXTENSION;
		ResourcesManager.Instance.StreamVideo (filename);
	}
}
}
