/*
 * Runs every backend request through a single queue so that only one HTTP request is in flight at
 * a time. SendAsync wraps a message in a queued task, and Update starts one task per frame, after
 * an optional delay. SendAsyncEnum builds the URL, form, signed headers and cookies, polls the WWW
 * until it finishes or times out, then deserializes the JSON into T or passes an exception to the
 * error callback. Credentials set by device registration (SbsCred) and by authentication
 * (SessionCred) are shared state used to sign later requests. RegisterDevice must therefore
 * succeed before Authenticate, and Authenticate before any message that needs session auth. The
 * timeout and the sequence number returned by the server carry over from one request to the next.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using Alsanor.LitJSON;

namespace Hero.Network
{
	public class Server : MonoBehaviour
	{
		public static Server Instance { get; private set; }
		public Dictionary<string, string> HeaderGlobals { get; private set; }
		public IHeroCredentials SbsCred { get; private set; }
		public IHeroCredentials SessionCred { get; private set; }
		/// <summary>
		/// True while a request is running, while a delayed task is waiting, or while tasks are
		/// still queued; it is false only when the queue is drained and _busy has been cleared.
		/// </summary>
		public bool IsBusy
		{
			get{
				return _busy || _httpQueue.Count > 0;
			}
		}

		/// <summary>
		/// Seconds spent on the running request, or -1 when idle; it reads 0 while a task is busy
		/// but its request has not started polling yet.
		/// </summary>
		public float TimeOnCurrentRequest {
			get {
				return IsBusy ? _requestTime : -1;
			}
		}
		
		private bool _busy;
		private float _requestTime;
		/// <summary>
		/// Shared by all requests: 15 seconds at first, raised after each timeout and reset to 15
		/// after any successful response.
		/// </summary>
		private float _timeOutValue = TIME_OUT_STEP;
		private ICookieStore _cookieStore;
		private Queue<Task> _httpQueue;
		/// <summary>
		/// Null until a successful response is parsed; when not null it is sent as the sequence
		/// header on every following request.
		/// </summary>
		private string _sequenceNumber;
		
		private const float TIME_OUT_STEP = 15f; // time extend by 15 seconds on every time out
		private const float TIME_OUT_MAX = 90f; // time out has a max cap of 90 seconds
		private const int RETRY_MAX = 3; // amount of retries to do in case of an AutoBanException
		
		private const string POST = "POST";
		private const string CONTENT_TYPE_POST = "application/x-www-form-urlencoded";
		private const string AUTHORIZATION = "Authorization";
		private const string SESSION_AUTHORIZATION = "Session-Authorization";
		private const string X_WL_STATEDIFF = "X-WL-StateDiff";
		private const string TRUE = "true";
		private const string X_SBS_DATE = "X-SBS-DATE";
		private const string X_SBS_USER_ID = "X-SBS-USER-ID";
		private const string PAYLOAD = "payload";
		private const string BASE_URL = "{0}/{1}";
		private const string SEQ_NUM = "X-HERO-SEQ";
		private const string BASE_LOG_URL = "{0}/api/log/";
		private const string APPEND_SEMI_COLUMN = "{0}:{1}";
		private const string MESSAGE_PARAM = "?message=";
		
		
		/// <summary>
		/// A queued unit of work; a Delay of 0 or less makes Update run NetworkTask in the same
		/// frame it is dequeued.
		/// </summary>
		private class Task
		{
			public float Delay;
			public Action NetworkTask;
		}

		
		/// <summary>
		/// Reset session
		/// </summary>
		public void UnAuthorize()
		{
			SessionCred = null;
		}
		
		#region INIT: Register Device
		
		public void RegisterDevice(Action<IHeroCredentials,Exception> callback, IHeroCredentials deviceCredentials, string prevUserId = null, string alsanorDeviceId = null)
		{
			RegisterSBSDevice(callback, deviceCredentials, prevUserId, alsanorDeviceId);
		}
		
		#endregion

		public void UpdateCredentials(IHeroCredentials sbs, IHeroCredentials session)
		{
			SbsCred = sbs;
			SessionCred = session;
		}

		#region INIT: Authenticate
		
		public void Authenticate(Action<AuthenticateResult> callback, string alsanorDeviceId = null)
		{
			AuthenticateSBS(callback, alsanorDeviceId);
		}
		
		#endregion

		/// <summary>
		/// A second instance logs an error but still replaces Instance. HeaderGlobals is the base
		/// set of headers copied into every signed request.
		/// </summary>
		protected void Awake()
		{
			if(Instance != null)
			{
				DebugLog.Error("More than one instance of class Server, please remove it!");
			}
			
			Instance = this;
			_httpQueue = new Queue<Task>();
			
			_cookieStore = new CookieStore();
			HeaderGlobals = new Dictionary<string, string>();
			
			HeaderGlobals.Add("buildNumber", MetaData.buildNumber.ToString());
			HeaderGlobals.Add("buildBranch", MetaData.buildBranch.ToString());

			HeaderGlobals.Add("metaVersion", MetaData.buildVersion);
			HeaderGlobals.Add("environment", MetaData.appEnvironment);
			
			HeaderGlobals.Add("x-sbs-id", MetaData.sbsGameId);
			
			HeaderGlobals.Add("platform", "Android");
		}
		
		/// <summary>
		/// Sets _busy before starting the task, so a later frame cannot start a second task before
		/// the coroutine sets it; a delayed task keeps the queue blocked for its whole wait.
		/// </summary>
		protected void Update()
		{
			if(_httpQueue != null && _busy == false && _httpQueue.Count > 0)
			{
				_busy = true;
				Task _task = _httpQueue.Dequeue();
				
				if(_task.Delay > 0f)
				{
					StartCoroutine(DelayTaskEnum(_task));
				}
				else
				{
					_task.NetworkTask();
				}
			}
		}
		
		private IEnumerator DelayTaskEnum(Task task)
		{
			DebugLog.Info("Server delayed network task of {0} sec", task.Delay);
			yield return new WaitForSeconds(task.Delay);
			task.NetworkTask();
		}

		/// <summary>
		/// Makes a request to the SBS and registers the User company wide,
		/// this will allow a device to login into multiple games without
		/// creating multiple accounts using multiple devices.
		/// </summary>
		private void RegisterSBSDevice(Action<IHeroCredentials,Exception> callback, IHeroCredentials deviceCredentials, string prevUserId = null, string alsanorDeviceId = null)
		{
			// With no stored credentials a Register message is queued and SbsCred changes only on
			// success; given credentials are adopted and the callback runs at once, in the same
			// call.
			if(deviceCredentials == null)
			{
				var msg = new Register(prevUserId, alsanorDeviceId);
				
				SendAsync<CredentialsResponsePayload>(msg, result => {
					SbsCred = result;
					callback(result, null);
				}, exception => {
					callback(null, exception);
				});
				return;
			}
			
			SbsCred = deviceCredentials;
			callback(deviceCredentials, null);
		}
		
		/// <summary>
		/// Authenticate the user with the Session Backend
		/// </summary>
		private void AuthenticateSBS(Action<AuthenticateResult> callback, string alsanorDeviceId = null)
		{
			if(alsanorDeviceId == null) alsanorDeviceId = string.Empty;
			
			// Each failing result carries an action that clears SbsCred, registers a fresh device
			// and then calls Authenticate again with the same callback. Nothing is retried unless
			// the caller invokes that action.
			if(SbsCred == null)
			{
				NoDeviceCredentialsException e = new NoDeviceCredentialsException("You tried to Authenticate before having Device Credentials. Please RegisterDevice() first.");
				callback(new AuthenticateResult(AuthenticateResultType.FailNoDeviceCredentials, SbsCred, null, null, e, () => {
					SbsCred = null;
					RegisterDevice((IHeroCredentials newCred, Exception innerEx) => {
							Authenticate(callback, alsanorDeviceId);
						}, null, null, alsanorDeviceId);
				}));
				return;
			}
			
			string userId = SbsCred.UserId;
			if(string.IsNullOrEmpty(userId))
			{
				NoDeviceCredentialsException e = new NoDeviceCredentialsException("You tried to Authenticate Without an UserID. Please RegisterDevice() first.");
				callback(new AuthenticateResult(AuthenticateResultType.FailNoDeviceCredentials, SbsCred, null, null, e, () => {
					SbsCred = null;
					RegisterDevice((IHeroCredentials newCred, Exception innerEx) => {
							Authenticate(callback, alsanorDeviceId);
						}, null, null, alsanorDeviceId);
				}));
				return;
			}
			
			Authenticate msg = new Authenticate(userId, alsanorDeviceId);
			// SessionCred is stored before the user ids are compared. When the server returns a
			// different user id, the result offers updated SBS credentials, but SbsCred changes
			// only if the caller runs the action.
			SendAsync<CredentialsResponsePayload>(msg, result => {
				SessionCred = result;
				
				if (!SbsCred.UserId.Equals(result.UserId)) {
					// UserId for SBS and for Hero service mismatch! Update the one for SBS too!
					var updatedCredentials = new CredentialsResponsePayload(SbsCred.DeviceId, result.UserId, SbsCred.Password);
					callback(new AuthenticateResult(AuthenticateResultType.SuccessUserIdChanged, SbsCred, updatedCredentials, SessionCred, null, () => {
						SbsCred = updatedCredentials;
					}));
				} else {
					callback(new AuthenticateResult(AuthenticateResultType.Success, SbsCred, SbsCred, SessionCred, null, null));
				}
				
			}, e => {
				// Maps known exception types to result types. The registration actions pass the
				// current SBS user id as the previous id, so it is read before SbsCred is cleared.
				if(e is NoDeviceCredentialsException) {
					callback(new AuthenticateResult(AuthenticateResultType.FailNoDeviceCredentials, SbsCred, null, null, e, () => {
								string prevUserId = SbsCred.UserId;
								SbsCred = null;
								RegisterDevice((IHeroCredentials newCred, Exception innerEx) => {
							Authenticate(callback, alsanorDeviceId);
						}, null, prevUserId, alsanorDeviceId);
							}));
				}
				else if(e is InvalidDeviceCredentialsException) {
					callback(new AuthenticateResult(AuthenticateResultType.FailInvalidDeviceCredentials, SbsCred, null, null, e, () => {
						string prevInvalidUserId = SbsCred.UserId;
						SbsCred = null;
						RegisterDevice((IHeroCredentials newCred, Exception innerEx) => {
							Authenticate(callback, alsanorDeviceId);
						}, null, prevInvalidUserId, alsanorDeviceId);
					}));
				}
				 else if(e is UserIdNotAuthorized) {
					// Builds credentials that keep the device id and password but use the new user
					// id from the exception. The action installs them, then registers with that
					// new id passed as the previous id.
					var updatedSbsCred = new CredentialsResponsePayload(SbsCred.DeviceId, (e as UserIdNotAuthorized).NewUserId, SbsCred.Password);
					CredentialsResponsePayload updatedSessionCred = null;
					if (SessionCred != null) {
						updatedSessionCred = new CredentialsResponsePayload(SbsCred.DeviceId, (e as UserIdNotAuthorized).NewUserId, SessionCred.Password);
					}
					
					callback(new AuthenticateResult(AuthenticateResultType.FailUserIdNotAuthorizedChanged, SbsCred, updatedSbsCred, updatedSessionCred, e, () => {
								// regsitering fresh device, oldUserId might be wrong, pass it back nonetheless
								SbsCred = updatedSbsCred;
								SessionCred = updatedSessionCred;
								string prevOldUserId = SbsCred.UserId;
								RegisterDevice((IHeroCredentials newCred, Exception innerEx) => {
									Authenticate(callback, alsanorDeviceId);
								}, null, prevOldUserId, alsanorDeviceId);
							}));
				}
				else {
					// Unknown errors keep the credentials unchanged, and the action simply repeats
					// Authenticate.
					IHeroCredentials unmodifiedCred = SbsCred;
					callback(new AuthenticateResult(AuthenticateResultType.FailedUnknownException, unmodifiedCred, unmodifiedCred, null, e, () => {
						Authenticate(callback, alsanorDeviceId);
					}));
				}
			});
		}

		/// <summary>
		/// Send a async request to the server backend.
		/// 
		/// <param name="msg">A message that has been derived from IHeroMessage.</param>
		/// <param name="callback">a Action that will deliver the result. [optional]</param>
		/// <param name="onError">a Action that will deliver exceptions. [optional]</param>
		/// </summary>
		public void SendAsync<T>(IHeroMessage msg, Action<T> callback = null, Action<Exception> onError = null, float delayRequest = -1f, int retryAmount = 0) where T : new()
		{
			// Nothing is sent here; the request starts only when Update dequeues the task.
			// delayRequest defaults to -1 (no delay), and retryAmount counts how many auto-ban
			// retries have already happened.
			Task _task = new Task();
			_task.Delay = delayRequest;
			_task.NetworkTask = () => {
				StartCoroutine(SendAsyncEnum<T>(msg, callback, onError, retryAmount));
			};
			
			_httpQueue.Enqueue(_task);
		}
		
		/// <summary>
		/// Sends an "oh smart ass" papertrail log to our server, handled by a coroutine
		/// </summary>
		/// <param name="message">Message.</param>
		public void SendMessageToPapertrail(string message, bool logResponse)
		{
			// Bypasses the queue and _busy, so it can run alongside a queued request. The URL is
			// the log endpoint plus the stored userId plus an escaped "timestamp:message" query.
			message = string.Format(APPEND_SEMI_COLUMN, DebugLog.GetTimestamp(), message);
			string baseLogURL = string.Format(BASE_LOG_URL, MetaData.ApiEndpoint);
			string log_Url = baseLogURL + IdentityPreferences.GetIdentity("userId", null) + MESSAGE_PARAM + System.Uri.EscapeDataString(message);
			
			StartCoroutine(SendAndForget(log_Url, logResponse));
		}
		
		private IEnumerator SendAsyncEnum<T>(IHeroMessage msg, Action<T> callback = null, Action<Exception> onError = null, int retry = 0) where T : new()
		{
			// No-op defaults let the rest of the coroutine call both callbacks without null
			// checks.
			if(callback == null) callback = r => {};
			if(onError == null) onError = err => {};
			
			_busy = true;
			_requestTime = 0f;
				
			WWW web;
			// Any failure while building the request, such as missing credentials thrown by
			// HeroMessageToHeaders, clears the busy state and reports the error without any
			// network traffic.
			try
			{
				string url = HeroMessageToUrl(msg);
				WWWForm form = HeroMessageToForm(msg);
				
				string path = new Uri(url).AbsolutePath;
				Dictionary<string, string> headers = HeroMessageToHeaders(msg, form, path);
				_cookieStore.AddCookies(ref headers);
				
				web = new WWW(url, form != null ? form.data : null, headers);
			}
			catch(Exception ex)
			{
				_requestTime = 0f;
				_busy = false;
				onError(ex);
				yield break;
			}
			float startTime = Time.realtimeSinceStartup;
			
			// Checks once per frame. The loop ends when the download finishes or the elapsed time
			// reaches the timeout; a timed-out WWW is not aborted here, only disposed in finally.
			while(!web.isDone && _requestTime < _timeOutValue)
			{
				_requestTime = Time.realtimeSinceStartup - startTime;
				yield return null;
			}

			try
			{
				// Success needs no error text and a non-empty body. A finished request with an
				// empty body falls through to the error branch, and response headers are parsed
				// only on success.
				if(web.isDone && string.IsNullOrEmpty(web.error) && web.bytes != null && web.bytes.Length > 0)
				{
					_timeOutValue = TIME_OUT_STEP;
					string jsonResponse = Encoding.UTF8.GetString(web.bytes);
					T result = JsonMapper.ToObject<T>(jsonResponse);
					ParseResponseHeaders(web);

					if(result != null)
					{
						callback(result);
					}
					else
					{
						onError(new JsonException(string.Format("Object of Type '{0}' could not be deserialized, JsonMapper returned null.", typeof(T).ToString())));
					}
				}
				else if(_requestTime >= _timeOutValue)
				{
					// The timeout grows 15, 30, 45, 60, 75, 90 and then stays at 90 until a
					// success resets it.
					_timeOutValue = Mathf.Min(_timeOutValue + TIME_OUT_STEP, TIME_OUT_MAX);
					onError(new TimeoutException(string.Format("Request with payload '{0}', timed out after '{1}', next timed out '{2}'.", msg.Payload, _requestTime, _timeOutValue)));
				}
				else
				{
					// A mandatory-update error switches the game to the ForceUpdate module and is
					// still reported. An auto-ban is re-queued at the end of the queue with a 15
					// second delay; while retry is 0, 1 or 2 it is re-queued without calling
					// onError, allowing four attempts in all.
					Exception ex = WWWErrorException.Parse(web, SbsCred);
					if(ex is UpdateMandatoryException)
					{
						GameFlowManager._Instance.ChangeGameModule(GameModule.ForceUpdate);
						onError(ex);
					}
					else if(retry < RETRY_MAX && ex is WWWDnsAutoBan)
					{
						DebugLog.Warning("Got auto ban exception '{0}', retry count '{1}'.", ex.Message, retry);
						// NOTE: retry after 15 seconds
						SendAsync<T>(msg, callback, onError, TIME_OUT_STEP, retry + 1);
					}
					else
					{
						onError(ex);
					}
				}
			}
			catch(Exception ex)
			{
				onError(ex);
			}
			finally
			{
				// Cookies are read from failed responses as well. _busy is cleared only here,
				// after the callbacks have run, which lets the next queued task start.
				if(web != null)
				{
					_cookieStore.ReadCookies(web);
					_requestTime = 0f;
					web.Dispose();
					web = null;
					_busy = false;
				}
			}
		}
		
		/// <summary>
		/// generates the endpoint part URL from IHeroMessage
		/// plugs the server URL and the version which comes from MetaData.
		/// </summary>
		private string HeroMessageToUrl(IHeroMessage msg)
		{
			// Joins the API endpoint and the message endpoint with a single slash.
			string endpoint = string.Format(BASE_URL, MetaData.ApiEndpoint, msg.Endpoint);
			return endpoint;
		}
		
		/// <summary>
		/// generates the request header from HeroMessage which
		/// tells the backend what behaviors are expected.
		/// It follows the example from bellow:
		/// 
		///Authorization: <scheme> <access key>:<signature>
		///Content-Type: application/x-www-form-urlencoded
		///X-WL-AccessStack: true
		///X-WL-StateDiff: true
		///X-SBS-USER-ID: <user id>
		/// </summary>
		private Dictionary<string, string> HeroMessageToHeaders(IHeroMessage msg, WWWForm form, string path)
		{
			// Copies the globals so that per-request headers never leak into HeaderGlobals. Both
			// signatures and the date header use the same timestamp, and a content type is passed
			// to signing only for POST.
			Dictionary<string, string> headers = new Dictionary<string, string>(HeaderGlobals);

			DateTime now = DateTime.Now;
			string sig;
			
			if(msg.AddSbsAuth)
			{
				if(SbsCred == null)
				{
					throw new NoDeviceCredentialsException("There are no valid Device credentaials. Use RegisterDevice() to register a new device.");
				}
				
				sig = RequestSigning.GetRequestSignature(msg.Method, form, (msg.Method == POST) ? CONTENT_TYPE_POST : null, MetaData.sbsGameId, path, SbsCred, now);
				headers.Add(AUTHORIZATION, sig);
			}
			
			if(msg.AddSessionAuth)
			{
				if(SessionCred == null)
				{
					throw new NoSessionException("There are no valid session credentials. Use Authenticate() to get new session credentials.");
				}
				
				sig = RequestSigning.GetRequestSignature(msg.Method, form, (msg.Method == POST) ? CONTENT_TYPE_POST : null, MetaData.sbsGameId, path, SessionCred, now);
				headers.Add(SESSION_AUTHORIZATION, sig);
			}
			
			if(msg.RequestStateDiff)
			{
				headers.Add(X_WL_STATEDIFF, TRUE);
			}
			
			headers.Add(X_SBS_DATE, RequestSigning.GetSbsDate(now));
			
			// The session user id overrides the SBS one when both exist; the header is left out
			// when no id is known.
			string userId = string.Empty;
			if(SbsCred != null)
			{
				userId = SbsCred.UserId;
			}
			
			if(SessionCred != null)
			{
				userId = SessionCred.UserId;
			}
			
			if(string.IsNullOrEmpty(userId) == false)
			{
				headers.Add(X_SBS_USER_ID, userId);
			}
			
			if(_sequenceNumber != null)
			{
				headers.Add(SEQ_NUM, _sequenceNumber);
			}
			
			return headers;
		}
		
		/// <summary>
		/// Takes the payload object from IHeroMessage, serializes it and
		/// adds it to a Form to be sent on the request.
		/// </summary>
		private WWWForm HeroMessageToForm(IHeroMessage msg)
		{
			// Only POST gets a body, made of one form field holding the payload as JSON. Other
			// methods get null and send no body.
			WWWForm form = null;
			
			if(msg.Method == POST)
			{
				form = new WWWForm();
				string json = JsonMapper.ToJson(msg.Payload);
				
				form.AddField(PAYLOAD, json);
			}
			
			return form;
		}
		
		/// <summary>
		/// Parses response headers. Check every http response for the 'X-hero-seq' field,
		/// and store its value for the next request.
		/// </summary>
		private void ParseResponseHeaders(WWW response)
		{
			if ((response != null) && response.isDone)
			{
				var headers = response.responseHeaders;
				// On a miss, TryGetValue sets the out field to null, so a response without the
				// header clears the stored sequence number and the next request sends none.
				if (headers.TryGetValue(SEQ_NUM, out _sequenceNumber))
				{
					DebugLog.Info("Updated sequence number to '{0}'.", _sequenceNumber);
				}
			}
		}
		
		/// <summary>
		/// Waits for the request to finish and logs the outcome only when logResponse is set.
		/// Exceptions are logged rather than rethrown, and the WWW is disposed in every case.
		/// </summary>
		private IEnumerator SendAndForget(string url, bool logResponse)
		{
			WWW web = new WWW(url);
			yield return web;
			try
			{
				if(logResponse)
				{
					if(string.IsNullOrEmpty(web.error))
					{
						string jsonResponse = Encoding.UTF8.GetString(web.bytes);
						DebugLog.Info("Papertrail request: {0}\n Papertrail response: {1}", url, jsonResponse);
					}
					else
					{
						DebugLog.Warning("Papertrail  request: {0}\n Failed with error: {1}", url, web.error);
					}
				}
			}
			catch(Exception ex)
			{
				DebugLog.Warning("Papertrail  request: {0}\n Failed with exception: {1}", url, ex.Message);
			}
			finally
			{
				if(web != null)
				{
					web.Dispose();
				}
			}
		}
}

}
