/*
 * Holds settings for a bad-connection notice: a localized text, a timeout defaulting to 5000 and
 * popup visibility. Each setter returns the same instance so calls can be chained.
 */
namespace Hero.Network{
public class BadConnectionInfo
{
	public BadConnectionInfo ()
	{
		LocalizedText = string.Empty;
		Timeout = 5000;
		ShowPopup = true;
	}

	public string LocalizedText
	{
		get;
		private set;
	}

	public long Timeout
	{
		get;
		private set;
	}

	public bool ShowPopup
	{
		get;
		private set;
	}

	public BadConnectionInfo SetTimeout(long timeout)
	{
		Timeout = timeout;
		// SetTimeout turns the popup back on, so SetPopupVisibility(false) only sticks when called
		// after it.
		ShowPopup = true;
		return this;
	}

	public BadConnectionInfo SetText(string localizedText)
	{
		LocalizedText = localizedText; 
		return this;
	}

	public BadConnectionInfo SetPopupVisibility(bool isShown)
	{
		ShowPopup = isShown;
		return this;
	}

}
}
