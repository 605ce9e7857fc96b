/*
 * Resets an Animator on Start, setting each listed bool false except one named Idle, which is set
 * true.
 */
using UnityEngine;

public class MecanimeReset : MonoBehaviour
{
    private const string IDLE = "Idle";

    private string[] _triggers;

    protected void OnDestroy()
    {
        _triggers = null;
    }

    public void SetTriggerList(string[] triggers)
    {
        _triggers = triggers;
    }

    private void Start()
    {
        Animator animator = GetComponent<Animator>();
        if (animator != null)
        {
            if (!animator.isInitialized)
            {
                animator.Rebind();
            }
            // SetTriggerList must run before Start, since the list is read here unchecked.
            for (int i = 0; i < _triggers.Length; i++)
            {
                animator.SetBool(_triggers[i], _triggers[i] == IDLE);
            }
        }
    }
}
