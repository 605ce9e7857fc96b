/*
 * Drives the exception popup's buttons. Init stores a close callback and shows the Helpshift
 * button only when that feature is unlocked. The reload and Helpshift handlers each run their own
 * action and then invoke the stored callback.
 */
using System;
using UnityEngine;
using HeroUI;


public class ExceptionScreenHandler : MonoBehaviour
{
	public GameObject HelpshiftButton;
	public UIGrid ButtonGrid;

	public UILabel TextLabel;
	public UILabel TitleLabel;
	public UILabel UUIDLabel;

	public Action OnHelpshiftButtonClicked;
	
	/// <summary>
	/// Set by Init. It is invoked after either button's action, so a popup that was never
	/// initialised closes nothing.
	/// </summary>
	private Action _onCloseCallback;


	public void Init(Action onCloseCallback)
	{
		_onCloseCallback = onCloseCallback;
		HelpshiftButton.SetActive(HeroHelpshift.IsHelpshiftFeatureUnlocked());
		// The grid is re-laid out after the Helpshift button is toggled, so the remaining buttons
		// close the gap.
		ButtonGrid.Reposition();
	}

	public void OnReload(){
		DebugLog.AddBreadcrumb("Exception Screen: Reloading Worldmap");
		GameFlowManager._Instance.ReloadWorldMap();

		if (_onCloseCallback != null) {
			_onCloseCallback();
		}
	}

	public void HandleOnHelpshiftButtonClicked()
	{
		if(OnHelpshiftButtonClicked != null)
		{
			OnHelpshiftButtonClicked();
		}
		if (_onCloseCallback != null) {
			_onCloseCallback();
		}
	}
}
