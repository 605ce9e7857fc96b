using System;
using System.Collections.Generic;
using HeroUI;
using UnityEngine;

/// <summary>
/// Picks the picture of the loading screen shown while a module loads: for a battle, one of the current
/// mission's start of battle pictures; otherwise (or when the mission has none) one of the config's pictures
/// for the module, by the module's name.
/// </summary>
public class LoadingScreenController
{
    private Dictionary<string, string[]> _loadingScreens = new Dictionary<string, string[]>();
    private APlayableMission _currentMission;

    public LoadingScreenController(FeaturesUnlockController featuresUnlockController)
    {
    }

    public void LoadConfig(Dictionary<string, string[]> loadingScreens)
    {
        // A null config becomes empty, so the lookups below never see a null dictionary.
        _loadingScreens = loadingScreens ?? new Dictionary<string, string[]>();
    }

    public void SetCurrentMission(APlayableMission mission)
    {
        _currentMission = mission;
    }

    public void GetLoadingScreenForModule(GameModule module, Action<Texture> onLoaded)
    {
        IList<string> textureIds = GetTextureIds(module);
        // With no pictures the callback still runs, with a null texture, so callers must accept
        // null.
        if (textureIds == null || textureIds.Count == 0)
        {
            onLoaded(null);
            return;
        }

        // Range with ints excludes the maximum, so indices 0 to Count - 1 can be drawn.
        string textureId = textureIds[UnityEngine.Random.Range(0, textureIds.Count)];
        ResourcesManager.Instance.LoadAsync<Texture>(NamingConventions.Paths.LoadingScreenPath(textureId), onLoaded, false, false);
    }

    public void Destroy()
    {
        _currentMission = null;
        _loadingScreens = null;
    }

    private IList<string> GetTextureIds(GameModule module)
    {
        if (module == GameModule.Battle && _currentMission != null && _currentMission._Shire != null
            && _currentMission._Shire._LoadingScreens != null)
        {
            List<string> missionScreens;
            // The mission's list is used only when it has entries; an empty one falls through to
            // the module's pictures.
            if (_currentMission._Shire._LoadingScreens.TryGetValue(LoadingScreenType.StartBattle, out missionScreens)
                && missionScreens.Count > 0)
            {
                return missionScreens;
            }
        }

        string[] moduleScreens;
        // The key is the enum's name. A module with no entry yields null, which the caller treats
        // as no pictures.
        _loadingScreens.TryGetValue(module.ToString(), out moduleScreens);
        return moduleScreens;
    }
}
