using UnityEngine;

// Runs the coroutines of animations whose own object goes away before they end (made on first use, kept across scenes).
public class AnimationCallbackListener : MonoBehaviour
{
    private static AnimationCallbackListener _instance;

    public static AnimationCallbackListener Instance
    {
        get
        {
            // Unity's null check is also true once the object is destroyed, so a new one is made
            // then.
            if (_instance == null)
            {
                var go = new GameObject("AnimationCallbackListener");
                // Kept across scene loads so the coroutines it runs are not cut off.
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<AnimationCallbackListener>();
            }
            return _instance;
        }
    }
}
