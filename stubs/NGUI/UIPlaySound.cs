// Stands in for NGUI's UIPlaySound: plays its clip when its object is clicked.
using UnityEngine;

public class UIPlaySound : MonoBehaviour
{
	public AudioClip audioClip;
	public float volume = 1f;
	public float pitch = 1f;

	void OnClick()
	{
		UIButton button = GetComponent<UIButton>();
		if (enabled && (button == null || button.isEnabled)) NGUITools.PlaySound(audioClip, volume, pitch);
	}
}
