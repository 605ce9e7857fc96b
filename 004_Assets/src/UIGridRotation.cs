using UnityEngine;

// Spreads the active children evenly around a circle by turning each one about the z axis, as a grid spreads them in rows.
public class UIGridRotation : MonoBehaviour
{
    public float startAngle;

    public void Reposition()
    {
        // Active children are counted first so that the step of 360/active degrees is known. With
        // none active, the second loop never divides.
        var active = 0;
        for (var i = 0; i < transform.childCount; i++)
        {
            if (transform.GetChild(i).gameObject.activeSelf)
            {
                active++;
            }
        }
        var index = 0;
        for (var i = 0; i < transform.childCount; i++)
        {
            var child = transform.GetChild(i);
            if (child.gameObject.activeSelf)
            {
                // For example, 4 active children and startAngle 90 give 90, 0, -90 and -180
                // degrees.
                child.localRotation = Quaternion.Euler(0f, 0f, startAngle - index * 360f / active);
                index++;
            }
        }
    }
}
