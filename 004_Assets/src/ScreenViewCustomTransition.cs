/*
 * Screen view whose show and hide are each split into a start and a finish step around a
 * transition. Show locks its buttons and activates it, FinishShow takes focus and turns off the
 * world-map camera, Hide restores the camera and gives up focus, and FinishHide deactivates it.
 */
using UnityEngine;

public class ScreenViewCustomTransition : MonoBehaviour, IScreenView
{
	public ScreenViewCustomTransition()
	{
	}	
	
	#region IScreenView interface methods
	
	public ScreenServices	Services
	{
		get
		{
			return ScreenServices.Instance;
		}
	}
	
	public ScreenViewManager	ViewManager
	{
		get
		{
			return((Services == null) ? null : Services.ScreenView);
		}
	}
	
	protected virtual void	Awake()
	{
		// ViewManager is null before InitializeScreenServices runs, so a view awakened earlier
		// stays unregistered.
		if(ViewManager != null)
			ViewManager.RegisterView(this);
	}
	
	protected virtual void	OnDestroy()
	{
		if(ViewManager != null)
			ViewManager.UnRegisterView(this);
	}
	
	public void	Show()
	{
		Lock();
		gameObject.SetActive(true);
	}
	
	public void	FinishShow()
	{
		ViewManager.FocusScreen(this);
		ViewManager.ToggleWorldMapCam(false);
	}
	
	public void	Hide()
	{
		ViewManager.ToggleWorldMapCam(true);
		ViewManager.UnFocusScreen(this);
	}
	
	public void	FinishHide()
	{
		gameObject.SetActive(false);
	}
	
	public void	Lock()
	{
		LockButtons(true);
	}
	
	public void	UnLock()
	{
		LockButtons(false);
	}
	
	private void				LockButtons(bool isLocked)
	{
		if(gameObject == null)
			return;
		// Includes inactive children, so currently hidden buttons also get the new state.
		UIButton[] buttons = gameObject.GetComponentsInChildren<UIButton>(true);
		if(buttons == null || buttons.Length <= 0)
			return;
		for(int i = 0; i < buttons.Length; i++)
			if(buttons[i] != null)
				buttons[i].isEnabled = !isLocked;
	}
	
	string	IScreenView.name
	{
		get
		{
			return name;
		}
	}
	
	#endregion
}
