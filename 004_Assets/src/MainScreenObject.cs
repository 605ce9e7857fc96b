/*
 * Registers its GameObject as a world map object with the screen view manager on Awake and
 * unregisters it on OnDestroy. Either step is skipped when the services or the manager are
 * missing.
 */
using UnityEngine;

public class MainScreenObject : MonoBehaviour
{
    protected void Awake()
    {
        if (ScreenServices.Instance != null && ScreenServices.Instance.ScreenView != null)
            ScreenServices.Instance.ScreenView.RegisterWorldMapObject(gameObject);
    }

    protected void OnDestroy()
    {
        if (ScreenServices.Instance != null && ScreenServices.Instance.ScreenView != null)
            ScreenServices.Instance.ScreenView.UnRegisterWorldMapObject(gameObject);
    }
}
