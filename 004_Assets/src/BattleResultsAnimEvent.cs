/*
 * Relays a portrait's level-up animation moments to whatever callbacks are assigned at that
 * moment, and sets the portrait particle's drawing order. LevelUpVisualStep assigns all five
 * callbacks and then starts the animation. Each public method then forwards one moment to its
 * callback, and does nothing if that callback is unassigned.
 */
using UnityEngine;

public class BattleResultsAnimEvent : MonoBehaviour
{
    public ParticleSystem PortraitParticle;
    public BattleView.BattleResultsPortrait Portrait;
    public TweenAlpha RankReverse;

    public int RenderQueueValue = 3500;
    public int SortingOrderValue = 20;

    public System.Action OnUnitLevelUpParticleCallback;
    public System.Action OnUnitLevelUpSwapFrameCallback;
    public System.Action OnUnitLevelUpAlphaRankCallback;
    public System.Action OnUnitLevelUpShowRankCallback;
    public System.Action OnUnitLevelUpFinishCallback;

    private string _newRarity;
    private string _newBorder;
    private string _newRank;

    /// <summary>
    /// Puts the particle renderer in the NGUI sorting layer, with the configured render queue on
    /// its first material and the configured sorting order, so it draws at a chosen depth among the
    /// UI widgets. PortraitParticle must be assigned, or this throws.
    /// </summary>
    public void Start()
    {
        PortraitParticle.GetComponent<Renderer>().materials[0].renderQueue = RenderQueueValue;
        PortraitParticle.GetComponent<Renderer>().sortingLayerName = "NGUI";
        PortraitParticle.GetComponent<Renderer>().sortingOrder = SortingOrderValue;
    }

    public void UnitLevelUpParticle()
    {
        if (OnUnitLevelUpParticleCallback != null)
        {
            OnUnitLevelUpParticleCallback();
        }
    }
    public void UnitLevelUpSwapFrame()
    {
        if (OnUnitLevelUpSwapFrameCallback != null)
        {
            OnUnitLevelUpSwapFrameCallback();
        }
    }
    public void UnitLevelUpAlphaRank()
    {
        if (OnUnitLevelUpAlphaRankCallback != null)
        {
            OnUnitLevelUpAlphaRankCallback();
        }
    }
    public void UnitLevelUpShowRank() 
    {
        if (OnUnitLevelUpShowRankCallback != null)
        {
            OnUnitLevelUpShowRankCallback();
        }
    }
    public void UnitLevelUpFinish() 
    {
        if (OnUnitLevelUpFinishCallback != null)
        {
            OnUnitLevelUpFinishCallback();
        }
    }
}
