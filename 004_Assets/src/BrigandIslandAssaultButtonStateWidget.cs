/*
 * Drives one assault battle button's look by toggling child objects for lock, completion and
 * selection, and holds the briefing widget paired with the button. Any unset child reference is
 * skipped.
 */
using UnityEngine;

using HeroUI.Widgets;

public class BrigandIslandAssaultButtonStateWidget : MonoBehaviour
{
    public NormalBattleBriefingWidget CurrentWidget { get; set; }

    public Vector2 Position { get { return transform.position; } }

    public GameObject NotCompleted;
    public GameObject Completed;
    public GameObject Lock;
    public GameObject Selected;
    public UIButton Button;

    public void Select(bool selected)
    {
        if (Selected != null)
        {
            Selected.SetActive(selected);
        }
    }

    public void SetupWidget(bool isLock, bool isCompleted)
    {
        if (Lock != null)
        {
            Lock.SetActive(isLock);
        }

        // The pair is switched only when both are set, and then exactly one of them is active.
        if (NotCompleted != null && Completed != null)
        {
            NotCompleted.SetActive(!isCompleted);
            Completed.SetActive(isCompleted);
        }

    }
}
