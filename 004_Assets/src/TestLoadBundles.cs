/*
 * Runs a list of inspector-set steps one after another to exercise the resource manager. Each step
 * can unload, load and instantiate a prefab, load a scene, stream a video, and then wait.
 */
using System;
using UnityEngine;
using System.Collections;


public class TestLoadBundles : MonoBehaviour
{

    /// <summary>
    /// Registered on the manager's not-downloaded event in Start. On failure it loads the CLEAN
    /// level and logs an error.
    /// </summary>
    private static OnAssetBundleNotDownloadedHandler OnNotDownloaded = () =>
    {
		Application.LoadLevel(LoadingConstants.CLEAN);
		DebugLog.Error("FATAL FAIL YO!");
		return;
    };

    private int _index = 0;

    public  LoadInstruction[] Instructions;

    void Start()
    {
        ResourcesManager.OnAssetBundleNotDownloaded += OnNotDownloaded;

        StartCoroutine(TestLoadEnum());


    }

    IEnumerator TestLoadEnum()
    {
        yield return new WaitForSeconds(1f);

        for (int i = 0; i < Instructions.Length; ++i)
        {
            // Yields one frame after unloading, before the step's loads begin.
            if (Instructions[i].UnloadBefore)
            {
                ResourcesManager.Instance.UnLoad();
                yield return null;
            }

            var oToload = Instructions[i].ObjectToLoad;
            if (!string.IsNullOrEmpty(oToload))
            {
                // Loads are started without waiting for them, so a step's Delay is the only pause
                // before the next step. Each successful load is placed one unit further along x.
                ResourcesManager.Instance.LoadAsync<GameObject>(oToload, (res) =>
                {
                    DebugLog.Info("Loaded '{0}'", oToload);
                    if (res != null)
                    {
                        GameObject.Instantiate(res, _index * Vector3.right, Quaternion.identity);
                        _index++;
                    }
                    else
                        Debug.LogError("Object is null!");
                }, true, false);
            }

            var sToProd = Instructions[i].SceneToLoad;
            if (!string.IsNullOrEmpty(sToProd))
            {
                if (Instructions[i].Additive)
                {
                    ResourcesManager.Instance.LoadLevelAdditiveAsync(sToProd);
                }
                else
                {
                    ResourcesManager.Instance.LoadLevelAsync(sToProd);
                }
            }


            var toStream = Instructions[i].StreamingAssetPath;
            if (!string.IsNullOrEmpty(toStream))
            {
                ResourcesManager.Instance.StreamVideo(toStream);
            }
			
			// A zero or negative Delay moves straight on to the next step.
			float delay = Instructions[i].Delay;
			if(delay > 0f)
			{
				yield return new WaitForSeconds(delay);
			}
        }        
    }


    [Serializable]
    public class LoadInstruction
    {
        public bool UnloadBefore;
        public string ObjectToLoad;
        public string SceneToLoad;
        public bool Additive;
        public string StreamingAssetPath;
		public float Delay;
    }
}
