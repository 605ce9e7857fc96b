/*
 * Shows and fades out the loading screen. Show is a coroutine: it turns off NGUI touch input,
 * instantiates a loading-screen UI root and reparents this panel under that root's camera. It then
 * picks the iPad or iPhone layout by aspect ratio and waits for the controller to deliver the
 * module's texture. Hide starts a two-second fade. The fade destroys the root and fires OnDestroy
 * only if Show has not been called again in the meantime. _isShown is the flag that ties the two
 * together.
 */
using System;
using System.Collections;
using HeroUI;
using UnityEngine;

public class LoadingScreenPanel : MonoBehaviour {
	public UITexture _Background;

	public LoadingScreenDeviceData _iPhone;
	public LoadingScreenDeviceData _iPad;

	private GameObject _uiRoot;
	private LoadingScreenDeviceData _screen;
	private bool _isShown;
    private string[] _textureIds = new string[0];

    public Action OnDestroy { get; set; }

	public bool IsShown
    {
        get
        {
            return _isShown;
        }
    }

	public IEnumerator Show(LoadingScreenController loadingScreenController, GameModule module) {
		// A repeated Show while the panel is shown ends at once without instantiating a second
		// root.
		if (_isShown) { yield break;
		}
            
      	_isShown = true;
        // Disables the UICamera on the UI layer so NGUI touches stop while the screen is shown.
        // This method does not turn it back on.
        DisableNguiTouchInput();

        var resource = ResourcesManager.Instance.Load(LoadingConstants.UI_ROOT2D_LOADING_SCREENS) as GameObject;

        var gameObject = UnityEngine.Object.Instantiate(resource) as GameObject;
		var camera = gameObject.GetComponentInChildren<Camera>();

		this.gameObject.transform.SetParent(camera.transform);
		this.gameObject.transform.localPosition = Vector3.zero;
		this.gameObject.transform.localScale = Vector3.one;

		_uiRoot = NGUITools.GetRoot(camera.gameObject);
		_uiRoot.transform.localPosition = new Vector3(10000.0f, 0.0f, 0.0f);
		// Keeps the root alive across scene loads. It is destroyed only at the end of FadeScreen.
		UnityEngine.Object.DontDestroyOnLoad(_uiRoot);
		
		_screen = DetectDevice();
		HideAll();
		
		bool finishedLoading = false;
		loadingScreenController.GetLoadingScreenForModule(module,(texture) => {
			_screen.SetAlpha(1.0f);
			_screen.Show(texture);
			finishedLoading = true;
		});
		
		// The coroutine finishes only after the controller's callback fires. If the callback never
		// fires, Show never completes.
		while (!finishedLoading) {
			yield return null;
		}
	}

    private void DisableNguiTouchInput() 
    {
        Camera camera = NGUITools.FindCameraForLayer(UiUtils.UiLayer());
        if (camera != null) {
            UICamera uiCam = camera.GetComponent<UICamera>();
            if (uiCam != null) {
                uiCam.enabled = false;
            }
        }
    }
		
	public void Hide() {
		_isShown = false;
		this.StartCoroutine(this.FadeScreen());
	}
	
	/// <summary>
	/// Fades the screen and the background linearly from 1 to 0 over 2000 ms. For example, 500 ms
	/// in gives an alpha of 0.75. Lerp clamps the value at 0, which ends the loop.
	/// </summary>
	private IEnumerator FadeScreen() {
		var startTime = HeroTime.UtcNow;
		var durationMS = 2000.0f;
		while(_screen._texture.alpha > 0f) {
            // A Show during the fade sets _isShown again. The fade then stops and leaves the root
            // in place.
            if(this._isShown) {
                break;
            }

			var diff = (float)(HeroTime.UtcNow - startTime).TotalMilliseconds;
			var val = Mathf.Lerp(1.0f, 0.0f, diff / durationMS);
			_screen.SetAlpha(val);
			_Background.alpha = val;
			yield return null;
		}
        if (!this._isShown) {
            NGUITools.Destroy(_uiRoot.gameObject);
            if(OnDestroy != null) {
                OnDestroy();
            }
        }
	}

	private void HideAll() {
		_iPad.gameObject.SetActive(false);
		_iPhone.gameObject.SetActive(false);
	}
		
	/// <summary>
	/// Picks the layout by width divided by height. For example, 1024x768 gives 1.333, which is at
	/// or below the threshold, so the iPad layout is used. 1920x1080 gives 1.78, so the iPhone
	/// layout is used.
	/// </summary>
	private LoadingScreenDeviceData DetectDevice() {
		var aspect = (float)Screen.width / Screen.height;
		if(aspect <= 1.3343334f) {
			return _iPad;
		} else {
			return _iPhone;
		}
	}
}
