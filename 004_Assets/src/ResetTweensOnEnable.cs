/*
 * Restarts the UITweener components on its own GameObject whenever the object is enabled, and
 * again at the end of a frame after the application resumes from pause. Tweens listed in
 * Exceptions are left alone. Awake caches the components once, so tweeners added later are not
 * restarted. If SetAlphaOnAwake is set, Awake also sets every TweenAlpha's value to 0 so the
 * object starts transparent.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class ResetTweensOnEnable : MonoBehaviour 
{
    UITweener[] _tweeners;
    public bool SetAlphaOnAwake = false;

    public List<UITweener> Exceptions = new List<UITweener>();

    void Awake()
    {
        _tweeners = this.GetComponents<UITweener>(); 

        if (SetAlphaOnAwake)
        {
            for (int i = 0; i < _tweeners.Length; ++i)
            {
                if (_tweeners[i] != null)
                {
                    if (_tweeners[i] is TweenAlpha)
                    {
                        (_tweeners[i] as TweenAlpha).value = 0;
                    }
                }
            }
        }
    }

    protected void OnDestroy()
    {
        _tweeners = null;
    }

    private void OnApplicationPause(bool pause)
    {
        if(pause == false)
        {
            StartCoroutine(RestartTweensNextFrame());
        }
    }

    IEnumerator RestartTweensNextFrame()
    {
        yield return new WaitForEndOfFrame();

        RestartTweens();
    }

    void OnEnable()
    {
        RestartTweens();
    }

    void RestartTweens()
    {
        foreach (UITweener tween in _tweeners)
        {
            if (!Exceptions.Contains(tween))
            {
                tween.enabled = true;
                // Each tween is enabled even when it is inactive in the hierarchy, but it is reset
                // to its start only when active.
                if(tween.gameObject.activeInHierarchy)
                {
                    tween.ResetToBeginning();
                }
            }
        }
    }
}
