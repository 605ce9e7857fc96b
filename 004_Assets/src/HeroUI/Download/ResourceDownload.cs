/*
 * Downloads the game's asset files, as listed in a manifest, into a gameAssets folder under
 * persistent data. GetLoadAssetCoroutine reads the manifest name, hash and source URLs from the
 * user session. It reuses a cached manifest whose MD5 matches, or downloads a new one.
 * UpdateManifestFromBackend then parses it, and UpdateAssets compares it with the files on disk to
 * fill a stack of pending assets. StartDownloading gives pending assets to coroutine slots; each
 * DownloadAsset writes its file, frees its slot and refills it, and when cellular download is
 * disallowed the asset is pushed back and a waiting coroutine restarts downloading later. When
 * nothing is pending, ResourcesManager is initialised from the parsed bundle.
 */
using System;
using System.IO;
using Alsanor.LitJSON;
using System.Linq;
using System.Collections.Generic;
using System.Collections;
using System.Security.Cryptography;
using UnityEngine;
using Hero.Models;
using HeroUI.Download;
using Alsanor.Foundation.Json;



namespace HeroUI.Download
{
	
    /// <summary>
    /// One instance is expected: Awake stores itself in the static instance field, which the static
    /// members read.
    /// </summary>
    public class ResourceDownload : MonoBehaviour
    {
        /// <summary>
        /// Pause after each failed download attempt in DownloadAsset, before the next try.
        /// </summary>
        public const int RETRY_WAITING_TIME = 5;//seconds
		/// <summary>
		/// Sizes the downloadRoutines and downloadStatus arrays, so CURRENT_DOWNLOAD_ROUTINES must
		/// never exceed it.
		/// </summary>
		public const int MAXIMUM_DOWNLOAD_ROUTINES = 4;

        private class QueuedAsset {
            public readonly string fileName;
            public readonly long fileSize;
            public float lastProgress = 0.0f;
			public QueuedAsset(string fileName, long fileSize) {	
                this.fileName = fileName;
                this.fileSize = fileSize;
            }
            /// <summary>
            /// Estimates the bytes received so far, e.g. fileSize 2,000,000 at progress 0.25 gives
            /// 500,000; the cast drops any fraction.
            /// </summary>
            public int getBytesDownloaded() {
                return (int)(fileSize * lastProgress);
            }
        }	
		/// <summary>
		/// Chooses which start and stop tracking events StartTrack and StopTrack send; set by the
		/// Switch methods.
		/// </summary>
		public bool isForeground;
		public float WAITING_TIME_AFTER_DOWNLOAD = 1.0f;
		public float REPORT_STATUS_FREQUENCY = 3.0f;
		/// <summary>
		/// How many slots StartDownloading fills and GetBytesInProgress reads: 1 in background
		/// mode, MAXIMUM_DOWNLOAD_ROUTINES in foreground mode.
		/// </summary>
		public int CURRENT_DOWNLOAD_ROUTINES = 1;
        /// <summary>
        /// Gates StartTrack, StopTrack and OnApplicationPause; set when downloading starts, cleared
        /// when the last asset finishes.
        /// </summary>
        public bool reportToTracking;

       
        private static ResourceDownload instance;
        /// <summary>
        /// LIFO queue; assets whose download was interrupted are pushed back, so they are the next
        /// ones popped.
        /// </summary>
        private Stack<QueuedAsset> assetsPending = new Stack<QueuedAsset>();
        /// <summary>
        /// Set once the manifest has been handled in GetLoadAssetCoroutine; Cancel clears it.
        /// </summary>
        private bool finishedSyncWithBackend;
        /// <summary>
        /// Manifest URL, attached to error reports about parsing and updating.
        /// </summary>
        private string lastURL = string.Empty;
        /// <summary>
        /// Base URIs for asset downloads; DownloadAsset moves through them by index on some
        /// failures.
        /// </summary>
        private List<Uri> assetSources = new List<Uri>();
        
        /// <summary>
        /// Non-null while WaitForDownloadAllowedAndPossible runs; DownloadAsset checks it so only
        /// one waiting coroutine is started.
        /// </summary>
        private Coroutine waitForWifiCoroutine;
        /// <summary>
        /// Slot i is non-null while a DownloadAsset coroutine owns it; downloadStatus[i] is the
        /// asset last started in that slot, read by GetBytesInProgress.
        /// </summary>
        private Coroutine[] downloadRoutines = new Coroutine[MAXIMUM_DOWNLOAD_ROUTINES];
        private QueuedAsset[] downloadStatus = new QueuedAsset[MAXIMUM_DOWNLOAD_ROUTINES];

        /// <summary>
        /// UpdateAssets sets the count and size of the queued assets; assetSizeLeft then drops by
        /// the length of each finished file; assetDownloadTS holds the Unix seconds of the last
        /// tracked start.
        /// </summary>
        private int assetTotalCount;
		private int assetTotalSize;
		private int assetSizeLeft;
		private int assetDownloadTS;

        private string assetPath;
        private static string assetBundlesUrl;
        /// <summary>
        /// Random GUID made in Awake and sent with every tracking event, so one run's events can be
        /// grouped.
        /// </summary>
        private string groupTracking;
        /// <summary>
        /// Optional IOThread on the same GameObject; when present, finished files are written
        /// through it rather than with File.WriteAllBytes.
        /// </summary>
        private IOThread _io;


		private ResourcesBundle _bundle;
        private ParsedAssets _assets;

        public event AssetsChanged OnAssetStatusChanged;
        public event NetworkChanged OnNetworkChanged;
		/// <summary>
		/// Returns false while no instance has run Awake.
		/// </summary>
		public static bool FinishedSyncWithBackend {
			get {
				if (instance == null) {
					return false;
				}
				return  instance.finishedSyncWithBackend;
			}
		}


        public static ResourceDownload GetInstance() {
            return instance;
        }
        
        /// <summary>
        /// A second instance logs a fatal error but still replaces the stored instance. assetPath
        /// must be set here before any download or path check uses it.
        /// </summary>
        protected void Awake()
		{
            if (instance != null)
            {
				Alsanor.Services.ErrorAnalytics.Log.Fatal("There should be only one instance of ResourceDownload");
            }
            instance = this;
            groupTracking = Guid.NewGuid().ToString();
            assetPath = Path.Combine(Application.persistentDataPath, "gameAssets");
            assetBundlesUrl = string.Format("file://{0}", assetPath);
            _io = base.gameObject.GetComponent<IOThread>();
            if (_io != null)
            {
                _io.SetupIO(assetPath);
            }

		}
		
		/// <summary>
		/// Does nothing unless ResourcesManager data is in asset-bundle mode. It first tries the
		/// wrapped ResourcesBundle format, then the flat ParsedAssets format. Parse failures of the
		/// flat format are reported and end the call; failures inside UpdateAssets are logged, not
		/// rethrown.
		/// </summary>
		public void UpdateManifestFromBackend(string json)
		{
			bool inAssetBundleMode = ResourcesManager.Instance.Data.UsingAssetBundle;
			if (!inAssetBundleMode) 
			{
				DebugLog.Info("The compiled in ResourceData saiz we're not in bundle mode. Not downloading stuff");
				return;
			}
            //New Backend will return a more complex root structure. 
            try {
                // If the JSON has no AssetBundleRef, _assets is null and the log call below throws
                // on _assets.paths; the catch turns that into a warning, and the null check below
                // then tries the flat format.
                _bundle = JsonMapper.ToObject<ResourcesBundle>(json);
                _assets = _bundle.AssetBundleRef;
	            
				DebugLog.Info("New bundle structure was parsed with success! bundle? {0} asset ? {1}, {2} bundles",
	                              _bundle == null, _assets == null, _assets.paths.Count);
            } catch (Exception e) {
                DebugLog.Warning(e.Message);
            }

            if (_bundle == null || _assets == null)
			{
                try {
                    _assets =  JsonMapper.ToObject<ParsedAssets>(json);
                    // Wraps the flat manifest in a bundle with no GameResourcesData, so the rest
                    // of the class always works with _bundle.
                    _bundle = new ResourcesBundle() {GameResourcesData = null, AssetBundleRef = _assets};
               
                } catch (Exception e) {
					var dict = new Dictionary<string, object>();
					dict["url"] = lastURL;
					dict["content"] = json;
					Alsanor.Services.ErrorAnalytics.Log.Error(e, "Failed to parse Assets from Server", dict);
                    return;
                }
			}


            // An empty or missing file list is only reported; execution still goes on into
            // UpdateAssets.
            if (_assets == null || _assets.files.Count <= 0)
			{
				var dict = new Dictionary<string, object>();
				dict["url"] = lastURL;
				dict["content"] = json;
				dict["object"] = _assets;
				Alsanor.Services.ErrorAnalytics.Log.Error("ResourceDownload", "Backend send empty or broken assets file", dict);
			}

			try
			{
                UpdateAssets(_assets);
			}
			catch (Exception e)
			{
				var dict = new Dictionary<string, object>();
				dict["url"] = lastURL;
				dict["content"] = json;
				dict["object"] = _assets;
				Alsanor.Services.ErrorAnalytics.Log.Error(e, "failed to update and queue assets", dict);
			}
		}

		/// <summary>
		/// Must run as a coroutine on this component. It ends early when not in asset-bundle mode,
		/// when the manifest URL is empty, or when the manifest name resolves outside assetPath.
		/// </summary>
		public IEnumerator GetLoadAssetCoroutine(GameModel model){
			bool inAssetBundleMode = ResourcesManager.Instance.Data.UsingAssetBundle;
			if (!inAssetBundleMode) 
			{
				DebugLog.Info("The compiled in ResourceData saiz we're not in bundle mode. Not downloading stuff");
				yield break;
			}

			var assetsFile = model.User.ParsedUserSession.setup.asset_file_manifest;
			var assetsFileHash = model.User.ParsedUserSession.setup.asset_file_hash;
			var sources = model.User.ParsedUserSession.setup.asset_sources;

            DebugLog.Info("Starting to download assets");

            // The manifest URL is plain string concatenation, so the manifest name is appended
            // directly after the first source's text.
            assetSources = sources.Select(source => new Uri(source)).ToList();
	        lastURL = $"{assetSources.FirstOrDefault()}{assetsFile}";
			

			// Set by the download callback below; the loop further down polls it once per frame.
			var finished = false; //waiting for coroutine
			
			if ( string.IsNullOrEmpty(lastURL) )
			{
				Alsanor.Services.ErrorAnalytics.Log.Error("ResourceDownload", "Backend did not send us a asset file url");
				yield break;

			}


			if (!IsInsideAssetPath(assetsFile))
			{
				Alsanor.Services.ErrorAnalytics.Log.Error("ResourceDownload", "Asset file manifest name resolves outside the asset folder: " + assetsFile);
				yield break;
			}

			var filePath = Path.Combine(assetPath, assetsFile);

			if (!Directory.Exists(assetPath))
			{
				Directory.CreateDirectory(assetPath);
			}
			
			var isProperlyCached = false;

			var fileContent = string.Empty;

			// A cached manifest is reused only when the lowercased MD5 of its text equals the
			// session hash exactly; on a mismatch it is deleted and fetched again.
			if (File.Exists(filePath))
			{
				DebugLog.Info("assets.json file exists, checking its md5");
				fileContent = File.ReadAllText(filePath);
				var cachedHash = Hero.Security.SecurePlayerPrefs.GenerateMD5(fileContent).ToLower();

				DebugLog.Info("local md5: " + cachedHash + ", remote md5: " + assetsFileHash);

				if (cachedHash.Equals(assetsFileHash))
				{
					DebugLog.Info("assets.json md5 hash matches!");
					isProperlyCached = true;
				}
				else
				{
					DebugLog.Info("assets.json md5 hash is invalid, removing it");
					File.Delete(filePath);
				}
			}

			if (isProperlyCached)
			{
				DebugLog.Info("assets.json is properly cached, using it");
				UpdateManifestFromBackend(fileContent);
				finished = true;
			}
			else
			{
				DebugLog.Info("Cached assets.json not found, downloading");
                // On success the manifest is saved for the next session and then parsed. On
                // failure a retry popup is shown whose action reloads the world map, and finished
                // stays false, so this coroutine keeps waiting.
                FileDownload.GetFile(lastURL, (json)=>{
					File.WriteAllText(filePath, json) ;
					UpdateManifestFromBackend(json);
					
					fileContent = json;
					
					finished = true;
				},
				() => {
					
					GameFlowManager._Instance._networkController.PopupSender.ShowRetryPopup(false,null,()=>{
						DebugLog.AddBreadcrumb("Assets.json failed to download: Reloading Worldmap");
						GameFlowManager._Instance.ReloadWorldMap();
					});
				}, FileDownload.FileDownloadType.AssetManifest);

			}
			
			// On the cached path finished is already true, so this loop does not wait.
			while (!finished){
				yield return new WaitForEndOfFrame();
			}

			finishedSyncWithBackend = true;

			// With nothing left to fetch, ResourcesManager is initialised at once; otherwise
			// downloads and tracking begin, and DownloadAsset does the initialisation when the
			// last file finishes.
			if (GetAssetsPending() == 0) {
				ResourcesManager.Instance.InitAssetBundleLoadingFromJson(_bundle);
			}
			else {
				reportToTracking = true;
				StartDownloading();
				StartTrack();
			}
		}
	    
        /// <summary>
        /// Stops every coroutine on this component, including the waiting one and all download
        /// slots, and empties the queue. The totals and downloadStatus keep their values.
        /// </summary>
        public void Cancel()
		{

			for (int i = 0; i < downloadRoutines.Length; i++)
			{
				if (downloadRoutines[i] != null) {
					StopCoroutine(downloadRoutines[i]);
					downloadRoutines[i] = null;
				}
			}
			StopAllCoroutines();
			waitForWifiCoroutine = null;

			assetsPending.Clear();
			finishedSyncWithBackend = false;
		}

        /// <summary>
        /// Checks all MAXIMUM_DOWNLOAD_ROUTINES slots, not only the first
        /// CURRENT_DOWNLOAD_ROUTINES.
        /// </summary>
        public int GetAssetsCurrentlyDownloading() {
            int count = 0;
			for (int i=0; i < downloadRoutines.Length; i++)
        	{
            	if (downloadRoutines[i] != null) {
					count++;
				}
			}
            return count;
        }

        public int GetAssetsPending() {
            return GetAssetsCurrentlyDownloading() + assetsPending.Count;
        }

        /// <summary>
        /// For example, 10,000,000 bytes left with one slot halfway through a 2,000,000-byte file
        /// gives 9,000,000.
        /// </summary>
        public int GetBytesPending() {
            return assetSizeLeft - GetBytesInProgress();
        }

        public int GetAssetsTotal() {
            return assetTotalCount;
        }

        public int GetBytesTotal() {
            return assetTotalSize;
        }

        /// <summary>
        /// lastProgress changes only while an OnAssetStatusChanged listener is attached, so without
        /// one this sum stays at 0 for running downloads.
        /// </summary>
        public int GetBytesInProgress() {
            int count = 0;
			for (int i=0; i < CURRENT_DOWNLOAD_ROUTINES; i++)
			{
				if (downloadStatus[i] != null) {
					count += downloadStatus[i].getBytesDownloaded();
				}
			}
            return count;
        }

        /// <summary>
        /// True whenever no waiting coroutine is running, including before any download has
        /// started.
        /// </summary>
        public bool IsWifiAvailable() {
            return waitForWifiCoroutine == null;
        }

        /// <summary>
        /// Relies on assetBundlesUrl, which Awake sets.
        /// </summary>
        public static string GetLocalUrl(string md5) {
            return Path.Combine(assetBundlesUrl, md5);
        }

        /// <summary>
        /// Rebuilds the folder path itself, so it works before any instance exists.
        /// </summary>
        public static bool IsFileOnDisk(string md5) {
            string uri = Path.Combine(Path.Combine(Application.persistentDataPath, "gameAssets"), md5);
            return File.Exists(uri);
        }

		/// <summary>
		/// Returns false only when cellular download is disallowed and the device is on carrier
		/// data; with no network at all it returns true, so attempts go ahead and fail through the
		/// retry path.
		/// </summary>
		public bool IsDownloadAllowedAndPossible()
		{
			bool offlineOrWifiOnly = AssetBundleSettings.IsCellularDownloadAllowed() == false;
			bool cellularConnected = Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork;
			if (offlineOrWifiOnly && cellularConnected) {
				return false;
			}
			return true;
		}


        //Change to 1 download concurrent (background mode) 
		public void SwitchToBackgroundMode()
		{
			// The new slot count takes effect on the next StartDownloading pass; coroutines
			// already running in higher slots go on until they finish.
			CURRENT_DOWNLOAD_ROUTINES = 1;
			WAITING_TIME_AFTER_DOWNLOAD = 1.0f;			
            REPORT_STATUS_FREQUENCY = 5.0f;			
			if (isForeground) {
                //Start to report to foreground downloads
				StartTrack();
			}			
			isForeground = false;
		}

        // Number of concurrent dowloads is equal to MAXIMUM_DOWNLOAD_ROUTINES
		public void SwitchToForegroundMode()
		{
			// WAITING_TIME_AFTER_DOWNLOAD is the extra pause after a failed attempt. The added
			// slots are filled only when StartDownloading next runs, which happens after a
			// download completes or a wait ends.
			CURRENT_DOWNLOAD_ROUTINES = MAXIMUM_DOWNLOAD_ROUTINES;
			WAITING_TIME_AFTER_DOWNLOAD = 0.2f;
            REPORT_STATUS_FREQUENCY = 2.0f;			
			if (!isForeground) {
				StartTrack();
			}		
			isForeground = true;
            StartTrack();
		}
		
		/// <summary>
		/// Files on disk that are listed in the manifest with a matching size count as present.
		/// Every other manifest entry that resolves inside assetPath is queued, and its size is
		/// added to the total. For example, 3 entries with 2 valid on disk and a third of 5,000,000
		/// bytes give a count of 1 and a size of 5,000,000.
		/// </summary>
		private void UpdateAssets(ParsedAssets remoteAssets)
		{
			var localAssetsToDownload = new HashSet<QueuedAsset>();
			HashSet<string> localAssetFileNames = null;
			// If listing the folder throws, the exception is logged and localAssetFileNames stays
			// null.
			try {
				localAssetFileNames = ExistingFiles(remoteAssets);
			} catch (Exception e) {
				DebugLog.Error(e.Message);
			}

			var localFilesCandidatesForDeletion = new HashSet<string>(localAssetFileNames);

			assetTotalSize = 0; 

			foreach (var remoteAsset in remoteAssets.files) {
				if (localAssetFileNames.Contains(remoteAsset.Key)) {
					localFilesCandidatesForDeletion.Remove(remoteAsset.Key);
				}
				else if (!string.IsNullOrEmpty(remoteAsset.Key) && !IsInsideAssetPath(remoteAsset.Key)) {
					DebugLog.Error("not queueing " + remoteAsset.Key + " because it resolves outside the asset folder");
				}
				else {
					assetTotalSize += (int)remoteAsset.Value.byteLength;
                    localAssetsToDownload.Add(new QueuedAsset(remoteAsset.Key, remoteAsset.Value.byteLength));
				}
			}

			if (GameFlowManager._FeaturesUnlockController.IsFeatureUnlocked(FeatureType.DeleteOldAssetBundles)) {

				foreach (var fileNameToBeDeleted in localFilesCandidatesForDeletion) {
					var filepath = Path.Combine(assetPath, fileNameToBeDeleted);
					if (File.Exists(filepath)) {
						File.Delete(filepath);
					}
				}
			}

			//InitialSet! THIS IS CRITICAL!
			assetsPending = new Stack<QueuedAsset>(localAssetsToDownload);
			// The stack was just replaced, not appended to, so the totals describe only this
			// manifest's missing files.
			assetTotalCount = localAssetsToDownload.Count;
			assetSizeLeft = assetTotalSize;

			DebugLog.Info("{0}: {1}/{2}", Application.persistentDataPath, assetsPending.Count, assetTotalCount);
		}

		/// <summary>
		/// Resolves both paths fully and compares them as a prefix that includes a trailing
		/// separator, so a sibling folder such as "gameAssets2" does not match. For example, "../x"
		/// resolves next to gameAssets and returns false, and an empty name returns false.
		/// </summary>
		private bool IsInsideAssetPath(string fileName)
		{
			if (string.IsNullOrEmpty(fileName)) {
				return false;
			}
			var basePath = Path.GetFullPath(assetPath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
			var fullPath = Path.GetFullPath(Path.Combine(assetPath, fileName));
			return fullPath.StartsWith(basePath, StringComparison.Ordinal);
		}

		/// <summary>
		/// Lists only the top level of assetPath. A file is kept when the manifest has its name and
		/// its byte length matches exactly; its content is not hashed. With null input it returns
		/// an empty set.
		/// </summary>
		private HashSet<string> ExistingFiles(ParsedAssets remoteAssets)
		{
			var localAssetFileNamesFiltered = new HashSet<string>();

			if (remoteAssets != null)
			{
				var localAssetFileNames = Directory.GetFiles(assetPath);

				foreach (var fileNamePath in localAssetFileNames)
				{
					var fileName = Path.GetFileName(fileNamePath);
					var fileInfo = new FileInfo(fileNamePath);

					ParsedAssetFileEntry remoteAsset = null;
					if (!remoteAssets.files.TryGetValue(fileName, out remoteAsset))
					{
						DebugLog.Info("not adding "+ fileNamePath + " because its not in the Manifest");
					}
					else if (!fileInfo.Length.Equals((long)remoteAsset.byteLength))
					{
						DebugLog.Info("not adding "+ fileNamePath + " because file size is different"); 
					}
					else {
						localAssetFileNamesFiltered.Add(fileName);
					}
				}
			}

			return localAssetFileNamesFiltered;
		}
			
        /// <summary>
        /// Retries for as long as downloading is allowed. Each attempt resolves the file name
        /// against the current source with Uri's relative rules, so a base without a trailing slash
        /// loses its last segment.
        /// </summary>
        private IEnumerator DownloadAsset(QueuedAsset file, int coroutineNum) {
                int sourceIdx = 0;
                
                while (IsDownloadAllowedAndPossible()) {
                
                    Uri uri = new Uri(assetSources[sourceIdx],file.fileName);
                    string path = uri.AbsoluteUri;

                    DebugLog.Info("Starting to download: {0} len {1} url {2}", file.fileName, file.fileSize, path);
                    
                    using (WWW www = new WWW(path))
                    {
						float timeAccum = 0.0f;
                        while (!www.isDone)
                        {
                            if (OnAssetStatusChanged != null) {
                                // timeAccum subtracts the period rather than resetting, so reports
                                // stay on a steady cadence of REPORT_STATUS_FREQUENCY seconds.
                                timeAccum += Time.deltaTime;
						        file.lastProgress = www.progress;
								if (timeAccum > REPORT_STATUS_FREQUENCY) {
									timeAccum -= REPORT_STATUS_FREQUENCY;
									OnAssetStatusChanged(GetAssetsPending(),GetAssetsTotal(),GetBytesPending(),GetBytesTotal());
								}
							}
                            yield return null;
                        }
                        
                        // A response with zero bytes counts as a failure even when error is null.
                        if (www.error != null || www.bytesDownloaded <= 0)
                        {
                            Alsanor.Services.ErrorAnalytics.Log.Warning("Failed to download: " + file.fileName + " len " + file.fileSize);


                            // Changes source on a null error or an unknown host; other errors
                            // retry the same source. The modulo wraps the index, and with a single
                            // source it stays 0.
                            if ( ShouldUseDifferentSource(www.error) ){
                                sourceIdx = (sourceIdx + 1) % assetSources.Count;
                            }
                            yield return new WaitForSeconds( RETRY_WAITING_TIME );
                        }
                        else
                        {
        
                            DebugLog.Info("Finished downloading {0}", file.fileName);

                            if (_io != null)
                            {
                                _io.Write(file.fileName,www.bytes);
                            }else
                            {
	                            string filePath = Path.Combine(assetPath, file.fileName);
	                            File.WriteAllBytes(filePath, www.bytes);
                            }

							// The slot is freed and refilled before pending is counted, so a
							// download started in this slot is still counted as pending.
							assetSizeLeft -= www.bytes.Length;
							StartDownloading(coroutineNum);

							if (OnAssetStatusChanged != null) {
								DebugLog.Info("OnAssetStatusChanged callback, pending:{0}", GetAssetsPending());
								OnAssetStatusChanged(GetAssetsPending(),GetAssetsTotal(),GetBytesPending(),GetBytesTotal());
							}
							// Only the coroutine that finds the queue empty and every slot free
							// initialises ResourcesManager and closes tracking.
							if (GetAssetsPending() <= 0) {
								DebugLog.Info("Finished Downloading. Initializing ResourceManager");
								StopTrack();
                                reportToTracking = false;
								bool inAssetBundleMode = ResourcesManager.Instance.Data.UsingAssetBundle;
								if (inAssetBundleMode) {

                                    ResourcesManager.Instance.InitAssetBundleLoadingFromJson(_bundle);

								}
							}
                            
							yield break;
                        }
                    }

					yield return new WaitForSeconds(WAITING_TIME_AFTER_DOWNLOAD);
				}
                
				// Reached only when downloading becomes disallowed. The asset returns to the
				// queue, its slot is freed, and a single waiting coroutine is started.
				assetsPending.Push(file);
				downloadRoutines[coroutineNum] = null;
				if (waitForWifiCoroutine == null) {
					waitForWifiCoroutine = StartCoroutine(WaitForDownloadAllowedAndPossible());
				}
		}
		
        /// <summary>
        /// Polls once per second and sends OnNetworkChanged(false) once per wait. It clears
        /// waitForWifiCoroutine before restarting downloads, so a slot that fails again at once can
        /// start a new wait.
        /// </summary>
        private IEnumerator WaitForDownloadAllowedAndPossible()
		{
			bool listenerAlreadyNotified = false;
			DebugLog.Info("Waiting for Download Allowed And Possible");
			while (IsDownloadAllowedAndPossible() == false)
			{
				if (listenerAlreadyNotified == false)
				{
					listenerAlreadyNotified = true;
                    if (OnNetworkChanged != null) {
                        OnNetworkChanged(false);
                    }
				}
				yield return new WaitForSeconds(1);
			}

			DebugLog.Info("Done waiting for Download Allowed And Possible");

			waitForWifiCoroutine = null;
			StartDownloading();
            if (OnNetworkChanged != null) {
                OnNetworkChanged(true);
            }
		}
		
		private void StartDownloading(int coroutineToClear) {
			// The asset currently being downloaded by coroutine
            DebugLog.Info("Clearing Coroutine {0}", coroutineToClear);
			downloadRoutines[coroutineToClear] = null;
            StartDownloading();
		}


        /// <summary>
        /// Fills empty slots among the first CURRENT_DOWNLOAD_ROUTINES by popping the queue, and
        /// returns as soon as the queue is empty. An entry with an empty name is popped and
        /// discarded, and its slot stays empty for this pass.
        /// </summary>
        private void StartDownloading() {
			// The asset currently being downloaded by coroutine
			DebugLog.Info("StartDownloading(). Pending: {0}", assetsPending.Count);
			
			int started = 0;
			for (int i=0; i < CURRENT_DOWNLOAD_ROUTINES; i++)
			{
				if (downloadRoutines[i] == null) {
					
					// pop the next asset
					if (assetsPending.Count <= 0) {
						return;
					}
					var asset = assetsPending.Pop();
					
					// avoid starting pointless donwloads for uninitialized assets
					if (!String.IsNullOrEmpty(asset.fileName)) {
						downloadStatus[i] = asset;
						DebugLog.Info("Starting Coroutine {0}", i);
						downloadRoutines[i] = StartCoroutine(DownloadAsset(asset, i));
						started += 1;
					}
					else {
						DebugLog.Error("empty entry "+i);
					}
				}
			}
			DebugLog.Info("Started={0}", started);
		}

        /// <summary>
        /// A null message means WWW reported no error but returned no bytes; the host check is a
        /// case-insensitive substring match.
        /// </summary>
        private bool ShouldUseDifferentSource(string errorMsg){
            if (errorMsg == null){
                return true;
            }
        	if (errorMsg.ToLower().Contains("unknown host")){
                return true;
            }
            return false;
        }
        
		#region Tracking
        /// <summary>
        /// stype3 counts only queued assets, not those in flight, and stype4 is the bytes left; the
        /// stop events add stype5, the seconds since the last start.
        /// </summary>
        private void TrackStartBackground () {
			assetDownloadTS = unixTS();
			Alsanor.Tracking.Tracking.Track( "event", 
					new Dictionary<string, object>{{"stype1", "dl_bg_start"},{"stype2", groupTracking},{"stype3", assetsPending.Count},{"stype4", assetSizeLeft},});
		}
			
        private void TrackStopBackground () {
			Alsanor.Tracking.Tracking.Track( "event", new Dictionary<String, object> { 
					{"stype1", "dl_bg_stop"},{"stype2", groupTracking},{"stype3", assetsPending.Count},{"stype4", assetSizeLeft}, {"stype5", unixTS()-assetDownloadTS},});
		}
			
        private void TrackStartForeground () {
			assetDownloadTS = unixTS();
			Alsanor.Tracking.Tracking.Track( "event", 
					new Dictionary<string, object>{{"stype1", "dl_fg_start"},{"stype2", groupTracking},{"stype3", assetsPending.Count},{"stype4", assetSizeLeft},});
		}
			
        private void TrackStopForeground () {
			Alsanor.Tracking.Tracking.Track( "event", new Dictionary<String, object> { 
					{"stype1", "dl_fg_stop"},{"stype2", groupTracking},{"stype3", assetsPending.Count},{"stype4", assetSizeLeft}, {"stype5", unixTS()-assetDownloadTS},});
		}

		private static int unixTS() { 
			return (int)(DateTime.UtcNow - new DateTime(1970,1,1)).TotalSeconds;
		}

		/// <summary>
		/// Both pick the foreground or background event from isForeground at the moment of the
		/// call.
		/// </summary>
		private void StopTrack() {
            if (!reportToTracking) { return; }
			if (isForeground) {	
                TrackStopForeground();
			} else {
				TrackStopBackground();
			}
		}

		private void StartTrack() {
            if (!reportToTracking) { return; }
			if (isForeground) {
                TrackStartForeground();
			} else {
				TrackStartBackground();
			}
		}
		
		/// <summary>
		/// Pausing closes a tracked session; resuming opens a new one with a fresh start time.
		/// </summary>
		private void OnApplicationPause(bool pause) {
			if (!reportToTracking) {return;}
            if (pause) {
				StopTrack();
			} else {// resume
				StartTrack();
			}
		}
		#endregion
    }
}
