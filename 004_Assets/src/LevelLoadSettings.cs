/*
 * Sets the scene's ambient light to a fixed mid grey when it starts.
 */
using UnityEngine;

public class LevelLoadSettings : MonoBehaviour
{
	private void Start()
	{
		RenderSettings.ambientLight = new Color(0.55f, 0.55f, 0.55f, 1.0f);
	}
}
