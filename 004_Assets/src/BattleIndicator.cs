/*
 * Renders a mission marker on the world map: one difficulty star, progress ticks for the mission's
 * place in its shire, and flames for boss missions. ShowMission detaches from any earlier mission,
 * stores the new one, registers as its difficulty observer and draws at once. Each later
 * difficulty change redraws through the same path, and OnDestroy detaches the observer.
 */
using HeroUI.Presenter.Objects;
using HeroUI.Presenter.Observers;
using UnityEngine;
using Factories;
using HeroUI;
using HeroUI.Widgets;

public class BattleIndicator : MonoBehaviour, IMissionDifficultyObserver
{
    public MeshRenderer IconMesh;    

    public GameObject[] Stars;

    public GameObject[] _ProgressPrefabs;

    public GameObject Flames;

    private IMissionPresenter mission;

    private bool showDifficulty;
    

    protected void OnDestroy() 
    {
        RemoveHooks();
    }
    
    public void SetEnabledFlames(bool flamesOn)
    {
        if (Flames != null) {
            Flames.SetActive(flamesOn);
        }
    }
    
    /// <summary>
    /// The mission must be non-null, because the hooks and the drawing read it directly. Passing
    /// showDifficulty as false keeps every star off.
    /// </summary>
    public void ShowMission(IMissionPresenter mission, bool showDifficulty) {
        RemoveHooks();
        
        this.mission = mission;
        this.showDifficulty = showDifficulty;
        
        SetupHooks();
        UpdateMission();
    }
    
    private void UpdateMission() 
    {
        ShowStars (showDifficulty ? mission.Difficulty : 0);
        ShowProgress (mission.MissionIndexInShire, mission.MissionAmountInShire);
    }
    
    private void SetupHooks() 
    {
        mission.AddDifficultyChangedListener(this);
    }
    
    private void RemoveHooks () 
    {
        if (mission != null) mission.RemoveDifficultyChangedListener(this);
    }
    
    /// <summary>
    /// Lights only the star at index amount - 1, so amount 3 activates Stars[2]. An amount of 0, or
    /// one above Stars.Length, lights none.
    /// </summary>
    private void ShowStars (int amount) 
    {
        for (int i = 0; i < Stars.Length; i++) {
            bool active = i == (amount - 1);
            Stars[i].SetActive(active);
        }
    }
    
    private void ShowProgress(int current, int total) 
    {
        // The prefab is picked by total - 2, so a shire with 4 missions uses _ProgressPrefabs[2].
        // A total of 1 or less, or one with no matching prefab, adds no bar. Each call
        // instantiates a new bar under this transform.
        if (total > 1 && _ProgressPrefabs.Length > total - 2) {
            GameObject ticks = MonoBehaviour.Instantiate(_ProgressPrefabs[total-2]) as GameObject;
            ticks.SetActive(true);
            ticks.transform.parent = transform;
            
            ticks.transform.localScale = Vector3.one;
            ticks.transform.localPosition = Vector3.zero;
            
            MultiBattleBar mBar = ticks.GetComponent<MultiBattleBar>();
            mBar.SetProgress(current);
        }
        
        if (mission.MissionType == MissionType.Boss) {
            SetEnabledFlames(true);
        }
    }
    
    public void ChangeFace(string materialId) 
    {
        IconMesh.materials = new Material[1] { ResourcesManager.Instance.Load(LoadingConstants.GetBattleIndicatorMaterial(materialId)) as Material};
    }
    
    public void OnMissionDifficultyChanged (IMissionPresenter mission) 
    {
        UpdateMission();
    }
}
