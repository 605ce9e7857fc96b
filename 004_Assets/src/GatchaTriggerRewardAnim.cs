using UnityEngine;

// Drives a reward chest's animator: it drops in, opens or is skipped to its end; the screen's flash and the
// rewards' flight are handed to it for the opening.
public class GatchaTriggerRewardAnim : MonoBehaviour
{
    public GatchaFullScreenFlash FullScreenFlashAnimation;
    public GatchaRewardAnimation MultiGatchaRewardAnimation;

    private Animator Animator
    {
        // Looked up on every call, so the chest's object must carry an Animator.
        get { return GetComponent<Animator>(); }
    }

    public void StartAnimation()
    {
        Animator.SetTrigger("Start");
    }

    public void Open()
    {
        Animator.SetTrigger("Open");
    }

    public void Skip()
    {
        Animator.SetTrigger("Skip");
    }

    public void ResetSequence()
    {
        // Rebind returns the animator to its default state, dropping the triggers set before it.
        Animator.Rebind();
    }
}
