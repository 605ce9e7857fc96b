/*
 * Holds one device layout of the loading screen: a texture, a label and a progress icon.
 */
using UnityEngine;

public class LoadingScreenDeviceData : MonoBehaviour {
	public UITexture _texture;
	public UILabel _label;
	public UISprite _progressIcon;

	/// <summary>
	/// A missing texture slot is tolerated here, but SetAlpha needs all three widgets to be
	/// assigned.
	/// </summary>
	public void Show(Texture texture) {
		if(_texture != null) {
			_texture.mainTexture = texture;
		}
		this.gameObject.SetActive(true);
	}

	public void SetAlpha(float value) {
		_texture.alpha = value;
		_label.alpha = value;
		_progressIcon.alpha = value;
	}
}
