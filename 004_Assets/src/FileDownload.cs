/*
 * Downloads a text file with Unity's WWW inside coroutines run by GameFlowManager, retrying on
 * failure. GetFile starts DownloadFile, which repeats a single attempt and waits between failures.
 * The text goes to callback on success, and onError runs once retries are exhausted.
 */
using UnityEngine;
using System;
using System.Collections;


public class FileDownload
{
	public const string NO_CONNECTION_ERROR_MESSAGE = "No response from the server.\nPlease make sure your internet connection is enabled.\nIf it already is, our servers might be down. Sorry! :C";
	public const string ERROR_TYPE_BACKEND = "BackendError";

	private const int RETRIES_COUNT = 10;
	private const float RETRIES_DELAY = 2f;


	public FileDownload ()
	{
	}


	static IEnumerator DownloadFileWWWOnce(string url, Action<bool, string> callback)
	{
		WWW www = new WWW (url);
		
		yield return www;
		
		// An empty body counts as a failure even when no error is reported, so a zero-byte
		// response is retried like a network error.
		if ( www.error != null || www.bytesDownloaded <= 0)
		{
            string error = string.Empty;
            if (www.error != null)
            {
                error = www.error;
            }
            else
            {
                error = "bytesDownloaded <= 0";
            }
			DebugLog.Error( "Failed to download file because return code was not 200" );
			DebugLog.Warning( "Failed to download: {0}, because {1}", url, error );
			callback(false, null);
		}
		else
		{
			callback(true, www.text);
		}
	}

	//download text file as string
	static IEnumerator DownloadFile(string url, Action<string> callback, Action onError, FileDownloadType fileType)
	{
        string response = string.Empty;
		int numRetries = RETRIES_COUNT;
		bool finished  = false;
        bool timedOut = false;

		while (!finished)
		{
			// The lambda records the attempt's success and text; finished staying false keeps the
			// loop going.
			yield return GameFlowManager._Instance.StartCoroutine(DownloadFileWWWOnce( url, (bool success, string downloaded) => { finished = success; response = downloaded; } ));

			if (!finished)
            {
                yield return new WaitForSeconds( RETRIES_DELAY ); 
            }

			DebugLog.Info( "Retrying downloading {0}: {1}", url, numRetries );

			numRetries--;
			// With RETRIES_COUNT at 10, a non-manifest file gives up after its tenth failed
			// attempt, having waited 2 seconds after each one. An AssetManifest download never
			// times out and retries until it succeeds.
			if (!finished && numRetries <= 0 && fileType != FileDownloadType.AssetManifest) 
			{
				finished = true;
                timedOut = true;
			}
		}

        // Exactly one of onError or callback runs, and each is skipped when it is null.
        if ( timedOut )
		{
            if ( onError != null )
			{
				onError();
			}
		}
        else if( callback != null )
		{
			callback( response );
		}
	}

	public static void GetFile( string url, Action<string> callback, Action onError, FileDownloadType fileType ) {
		GameFlowManager._Instance.RequestCoroutine(DownloadFile ( url, callback, onError, fileType ));
	}


	public enum FileDownloadType {
		None,
		ConfigFile,
		LocalizationData,
		AssetManifest
	}
}
