using UnityEngine;

// The world map scene's own objects that WorldMapViewController works with: its camera, the shires' visual
// configuration, the gacha ships that show shop items and the tap sounds; and the scene's camera systems.
public class WorldMapViewHandler : MonoBehaviour
{
    public Camera _TravelCamera;
    public WorldMapVisualConfigObject ConfigObject;
    public Transform[] _GatchaShips;
    public AudioClip TapBattleShireSound;
    public AudioClip TapEmptyShireSound;

    // lets the player pan and zoom the map again
    public void StartInteraction()
    {
        // Looks RootSystems up on each call; without one in the scene this throws.
        FindObjectOfType<RootSystems>().Play();
    }

    // holds the map's camera still (e.g. while a screen or popup is over the map)
    public void StopInteraction()
    {
        FindObjectOfType<RootSystems>().Stop();
    }
}
