/*
 * Fills in the exception popup's texts and identifiers and destroys the popup when done. The
 * _Handler property must be assigned before Init or SetUUIDs is called, because both read it
 * without a null check. Init routes the handler's Helpshift click to this controller, which opens
 * Helpshift with identity data refreshed.
 */
using UnityEngine;
using HeroUI;


public class ExceptionScreenPanelController
{
	private ExceptionScreenHandler _handler;
	private int _exceptionCount;

	public ExceptionScreenPanelController()
	{
		DebugLog.AddBreadcrumb("Showing an exception popup to the user");
	}

	public ExceptionScreenHandler _Handler
	{
		get{ return _handler; }
		set{ _handler = value; }
	}

	public void Init()
	{
		_handler.OnHelpshiftButtonClicked = HandleOnHelpshiftButtonClicked;
	}

	public void AppendException(string exceptionText){
	}

	/// <summary>
	/// trackingUID must have at least five characters, or Substring throws. For example,
	/// "abcdef123" gives "ef123".
	/// </summary>
	public void SetUUIDs(string trackingUID, string exceptionUUID){
		this._handler.TitleLabel.text = LocalizationManager.GetLocalizedString("Exception_Popup_Title");
		this._handler.TextLabel.text = LocalizationManager.GetLocalizedString("Exception_Popup_Description");

		string datasetLocalUid = trackingUID.Substring (trackingUID.Length - 5, 5);
		// Fallback used when no stored userId identity exists.
		string playerUid = "00000";
		if (IdentityPreferences.HasIdentity ("userId", false)) {
			playerUid = IdentityPreferences.GetIdentity ("userId", null);
		}

		if (_handler.UUIDLabel != null) { 
			// Release and GPS builds leave out the D: part, giving "U:<player>|E:<exception>".
			// Other builds show "D:<last five>|U:<player>|E:<exception>". No text is written when
			// the UUID label is null.
			if (MetaData.IsReleaseOrGpsBuild ()) {
				_handler.UUIDLabel.text = string.Format ("U:{0}|E:{1}", playerUid, exceptionUUID); 
			} else {
				_handler.UUIDLabel.text = string.Format ("D:{0}|U:{1}|E:{2}", datasetLocalUid, playerUid, exceptionUUID);
			}
		} 
	}

	public void HandleOnHelpshiftButtonClicked() {
		HeroHelpshift.UpdateHelpShiftDataFromIdentityServices ();
		HeroHelpshift.ShowHelpshift ();
	}

	/// <summary>
	/// Repeated calls are harmless: the handler reference is cleared, and the null check skips
	/// destruction on later calls.
	/// </summary>
	public void Destroy()
	{
		if(_handler != null && _handler.gameObject != null)
		{
			UiUtils.Destroy(_handler.gameObject);
		}

		_handler = null;
	}
}
