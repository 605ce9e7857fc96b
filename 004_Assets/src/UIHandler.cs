using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the NGUI handlers: passes the clicks of the buttons below it to OnClick, with the clicked button's object.
/// </summary>
public class UIHandler : MonoBehaviour
{
    private Dictionary<UIButton, EventDelegate> _clickDelegates = new Dictionary<UIButton, EventDelegate>();

    public virtual void Awake()
    {
        // true includes inactive buttons, so buttons that are shown later still report their
        // clicks.
        foreach (UIButton button in GetComponentsInChildren<UIButton>(true))
        {
            // Each button gets its own local, so each delegate passes its own object.
            GameObject buttonObject = button.gameObject;
            _clickDelegates[button] = EventDelegate.Add(button.onClick, () => OnClick(buttonObject));
        }
    }

    public virtual void OnDestroy()
    {
        foreach (KeyValuePair<UIButton, EventDelegate> click in _clickDelegates)
        {
            // A button destroyed before this handler compares equal to null, and its delegate is
            // skipped.
            if (click.Key != null)
            {
                click.Key.onClick.Remove(click.Value);
            }
        }
        _clickDelegates.Clear();
    }

    public virtual void OnClick(GameObject obj)
    {
    }
}
