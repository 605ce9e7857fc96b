/*
 * Assigns Cam as the screen view manager's world map UI camera, in both Awake and OnDestroy,
 * whenever the services singleton and its manager exist.
 */
using UnityEngine;

public class RegisterCameraToScreenService : MonoBehaviour 
{
    public Camera Cam;

    protected void Awake()
    {
        if (ScreenServices.Instance != null && ScreenServices.Instance.ScreenView != null)
            ScreenServices.Instance.ScreenView.WorldMapUICamera = Cam;
    }

    protected void OnDestroy()
    {
        if (ScreenServices.Instance != null && ScreenServices.Instance.ScreenView != null)
            ScreenServices.Instance.ScreenView.WorldMapUICamera = Cam;
    }

}
