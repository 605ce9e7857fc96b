using UnityEngine;

// The UI root (LoadingConstants.UI_ROOT_PATH, made in each scene that shows screens): its panel that the screens' views go
// under, the panel over it for the tutorial, and copying prefabs into it.
public static class UiUtils
{
    /// <summary>
    /// Panels are found by object name. If the root prefab's panel is renamed, its property returns
    /// null.
    /// </summary>
    private const string ROOT_PANEL = "RootPanel";
    private const string TUTORIAL_ROOT_PANEL = "TutorialRootPanel";

    /// <summary>
    /// The root is made lazily. A destroyed root compares equal to null, so the next lookup
    /// instantiates a new one.
    /// </summary>
    private static GameObject _uiRoot;

    public static UIPanel RootPanel
    {
        get { return FindPanel(ROOT_PANEL); }
    }

    public static UIPanel TutorialRootPanel
    {
        get { return FindPanel(TUTORIAL_ROOT_PANEL); }
    }

    public static int UiLayer()
    {
        return LayerMask.NameToLayer("NGUI");
    }

    public static GameObject DuplicateIntoUIRoot(this GameObject prefab)
    {
        // Copies go under RootPanel, not directly under the root.
        return NGUITools.AddChild(RootPanel.gameObject, prefab);
    }

    public static T DuplicateIntoUIRoot<T>(this T prefab) where T : Component
    {
        // Gives null if the copy has no T.
        return DuplicateIntoUIRoot(prefab.gameObject).GetComponent<T>();
    }

    public static void Destroy(GameObject gameObject)
    {
        NGUITools.Destroy(gameObject);
    }

    private static UIPanel FindPanel(string name)
    {
        if (_uiRoot == null)
        {
            _uiRoot = Object.Instantiate(ResourcesManager.Instance.Load(LoadingConstants.UI_ROOT_PATH)) as GameObject;
        }
        // true includes inactive panels.
        foreach (UIPanel panel in _uiRoot.GetComponentsInChildren<UIPanel>(true))
        {
            if (panel.name == name)
            {
                return panel;
            }
        }
        return null;
    }
}
