using System;
using Hero.Network;
using UnityEngine;

/// <summary>
/// Watches the log: an exception is reported to the backend's log under a new id and shown to the user
/// on the exception screen (one at a time), which names that id.
/// </summary>
public class ExceptionsHandler
{
	private ExceptionScreenPanelController _exceptionScreen;

	public void Init()
	{
		Application.logMessageReceived += HandleLogMessage;
	}

	public static void ReportClientException(string exceptionUUID, string message)
	{
		// Without a server the exception goes unreported but is still shown.
		if (Server.Instance != null)
		{
			Server.Instance.SendMessageToPapertrail("ClientException " + exceptionUUID + ": " + message, false);
		}
	}

	private void HandleLogMessage(string condition, string stackTrace, LogType type)
	{
		if (type != LogType.Exception)
		{
			return;
		}

		// Format "N" gives 32 hex digits without hyphens. The same id is logged and shown, so a
		// user's report can be matched to the log line.
		string exceptionUUID = Guid.NewGuid().ToString("N");
		ReportClientException(exceptionUUID, stackTrace + ". Message=" + condition);
		ShowExceptionScreen(exceptionUUID);
	}

	private void ShowExceptionScreen(string exceptionUUID)
	{
		// Only one screen at a time. Later exceptions are still reported but not shown until this
		// one is closed.
		if (_exceptionScreen != null)
		{
			return;
		}

		var prefab = ResourcesManager.Instance.Load(LoadingConstants.NICE_EXCEPTIONS) as GameObject;
		// Without the prefab, the exception is only reported.
		if (prefab == null)
		{
			return;
		}

		var screen = UnityEngine.Object.Instantiate(prefab);
		_exceptionScreen = new ExceptionScreenPanelController();
		_exceptionScreen._Handler = screen.GetComponentInChildren<ExceptionScreenHandler>();
		_exceptionScreen.Init();
		// Closing clears the field so the next exception can open a new screen.
		_exceptionScreen._Handler.Init(() =>
		{
			_exceptionScreen.Destroy();
			_exceptionScreen = null;
		});
		_exceptionScreen.SetUUIDs(GameFlowManager.GetDeviceId(), exceptionUUID);
	}
}
