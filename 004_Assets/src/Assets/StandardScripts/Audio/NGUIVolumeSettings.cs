using UnityEngine;

namespace Audio
{
    public class NGUIVolumeSettings : MonoBehaviour
    {
    }
}
