using UnityEngine;
using System.Collections;

public class WorldMapShipMovement : MonoBehaviour
{

    #region attributes

    private Animator anim;
    public float WaitTimeMin = 5f;
    public float WaitTimeMax = 10f;

    #endregion

    #region animation methods

    /// <summary>
    /// stops the ship animation and starts it again after a random waiting time.
    /// </summary>
    void Start()
    {
        anim = GetComponent<Animator>();
        anim.speed = 0;
        // Either branch leaves the ship still, then starts it after a wait of WaitTimeMin to
        // WaitTimeMax seconds.
        float rand = Random.Range(0f, 5f);
        if (rand > 2.5f)
        {
            ShipMove();
        }
        else
        {
            StartCoroutine(ShipWaitTime(Random.Range(WaitTimeMin, WaitTimeMax)));
        }
    }

    /// <summary>
    /// sets ship back to idle
    /// </summary>
    private void SetShipToIdle()
    {
        anim.speed = 0f;
    }

    /// <summary>
    /// starts the ship animation
    /// </summary>
    void ShiptStart()
    {
        // 0.2 plays the movement animation at a fifth of normal speed.
        anim.speed = 0.2f;
    }

    /// <summary>
    /// waiting time between movements
    /// </summary>
    IEnumerator ShipWaitTime(float timeToWait)
    {
        yield return new WaitForSeconds(timeToWait);
        ShiptStart();
    }
    /// <summary>
    /// sets the ship to idle and starts it again after a random waiting time
    /// </summary>
    void ShipMove()
    {
        SetShipToIdle();
        StartCoroutine(ShipWaitTime(Random.Range(WaitTimeMin, WaitTimeMax)));
    }
    #endregion
}
