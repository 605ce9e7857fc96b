using UnityEngine;

// Shows its targets when the animation's event calls Enable.
public class EnableOnEvent : MonoBehaviour
{
    public GameObject[] Targets;

    /// <summary>
    /// Only enables the targets, in array order, and never disables them.
    /// </summary>
    public void Enable()
    {
        for (int i = 0; i < Targets.Length; i++)
        {
            Targets[i].SetActive(true);
        }
    }
}
