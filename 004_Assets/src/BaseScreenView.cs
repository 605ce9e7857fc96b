/*
 * Abstract base for screen views. Each view registers itself with the shared screen view manager
 * on Awake and unregisters on OnDestroy. Show and Hide pick one of three paths: a legacy Animation
 * clip, an alpha tweener, or an immediate switch. Show focuses the screen, calls
 * ToggleWorldMapCam(false) and then runs the subclass's OnShow. Hide calls
 * ToggleWorldMapCam(true), runs OnHide (after the hide clip when there is one) and unfocuses the
 * screen. Lock and UnLock switch every UIButton underneath on or off together.
 */
using UnityEngine;


public abstract class BaseScreenView : HeroUI.HeroUIWidget, IScreenView 
{
    [HeaderAttribute("BaseScreenView parameters")]
    public Animation Anim;
    public AnimationInfo ShowAnim;
    public AnimationInfo HideAnim;

    public UITweener AlphaTransition;

    public bool IsActive
    {
        get;
        set;
    }

    protected abstract void OnShow();
    protected abstract void OnHide();

    public ScreenServices Services
    {
        get
        {
            // Every view reads the same singleton, so all views share one manager.
            return ScreenServices.Instance;
        }
    }
    public ScreenViewManager ViewManager
    {
        get
        {
            // Evaluates to null when the services singleton is absent, which lets Awake and
            // OnDestroy skip registration instead of throwing.
            return Services == null ? null : Services.ScreenView;
        }
    }



    protected virtual void Awake()
    {
        if (ViewManager != null)
        { 
            ViewManager.RegisterView(this);
        }
    }

    protected virtual void OnDestroy()
    {
        if (ViewManager != null)
        { 
            ViewManager.UnRegisterView(this);
        }
    }

    public virtual void Show()
    {
        // The animation path activates the object before playing, so the clip can run on an active
        // hierarchy. Camera toggling and OnShow wait for the clip's completion callback, while
        // focus happens at once.
        if (Anim != null)
        {
            NGUITools.SetActive(gameObject, true);

            ViewManager.FocusScreen(this);

            Anim.Play(ShowAnim, () =>
            {
                ViewManager.ToggleWorldMapCam(false);
                OnShow();
            });
        }
        else if (AlphaTransition != null)
        {
            gameObject.SetActive(true);

            // This branch only attaches a finish callback and does not start the tween itself.
            // Focus, the camera toggle and OnShow all wait until the tweener reports that it has
            // finished.
            AlphaTransition.SetOnFinished(new EventDelegate.Callback(() =>
            {
                ViewManager.FocusScreen(this);
                ViewManager.ToggleWorldMapCam(false);
                OnShow();
            }
                ));
        }
        else
        {
            // With no transition, OnShow runs before the screen is focused, which is the reverse
            // of the animated paths.
            OnShow();
            ViewManager.FocusScreen(this);
            ViewManager.ToggleWorldMapCam(false);
        }

        // IsActive becomes true as soon as Show returns, even while a show animation or tween is
        // still running.
        IsActive = true;
    }

    public virtual void Hide()
    {
        // The world map camera is turned back on before any hide animation starts, not after it
        // ends.
        ViewManager.ToggleWorldMapCam(true);

        if (Anim != null)
        {
            Anim.Play(HideAnim, OnHide);
        }


        else
        {
            OnHide();
        }

        // Unfocusing does not wait for HideAnim to finish, so it happens while the hide clip is
        // still playing.
        ViewManager.UnFocusScreen(this);

        IsActive = false;
    }

    public void Lock()
    {
        LockButtons(true);
    }

    public void UnLock()
    {
        LockButtons(false);
    }

    private void LockButtons(bool isLocked)
    {
        if (gameObject != null)
        {
            //Locking out of buttons
            UIButton[] buttons = gameObject.GetComponentsInChildren<UIButton>(true);
            if (buttons != null && buttons.Length > 0)
            {
                for (int i = 0; i < buttons.Length; i++)
                {
                    if (buttons[i] != null)
                        buttons[i].isEnabled = !isLocked;
                }
            }
        }
    }


    /// <summary>
    /// Explicit interface implementation that exposes the Unity object's name through IScreenView.
    /// </summary>
    string IScreenView.name
    {
        get
        {
            return base.name;
        }
    }
}
