/*
 * Base sub-screen view; showing and hiding switch its own game object through NGUITools.
 */
using UnityEngine;

public class BrigandIslandSubScreenView : MonoBehaviour
{
    public virtual void Show()
    {
        NGUITools.SetActive(gameObject, true);
    }

    public virtual void Hide()
    {
        NGUITools.SetActive(gameObject, false);
    }
}
