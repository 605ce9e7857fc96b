using UnityEngine;

// The white flash over the whole screen when a reward chest opens (played by its animator).
public class GatchaFullScreenFlash : MonoBehaviour
{
}
