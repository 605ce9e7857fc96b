/*
 * Queues battle info text entries and plays them one after another as animated viewers. Callers
 * get a BITQueue from BITSystem.CreateNewQueue, enqueue display-info objects with a renderer key,
 * then call StartQueue. A single coroutine on the scene's BITSystem then dequeues each entry, lets
 * the entry pick its viewer through the typed visitor overloads, waits for the animation and fires
 * the queue callbacks. Calling StartQueue again while that coroutine runs does not start a second
 * one; instead it speeds playback up to the end of the previously marked batch and marks a new
 * batch end. Viewers stay in the scene for a fixed timeout after the queue drains and are then
 * destroyed.
 */
namespace BattleInfoText
{
	using System.Collections.Generic;
	using System.Collections;
	using UnityEngine;
	using BattleLogic;
	using BattleInfoText.Types;
    using BattleInfoText.Viewers;
    using HeroUI.Presenter.Objects;
    using BattleExtension.Enumerations;
    using HeroLinq;
    using System;

    /// <summary>
    /// Pairs one display-info entry with the key that selects its viewer prefab and the order
    /// number the queue assigned to it.
    /// </summary>
    public struct BITQueueTuple
    {
        public IBITDisplayInfo DisplayInfo;
        public string RendererKey;
        /// <summary>
        /// Increases by one per Enqueue on the same queue, starting at 0; the speedup logic
        /// compares against it to know when a batch has finished playing.
        /// </summary>
        public int SequenceId;

        public BITQueueTuple(IBITDisplayInfo _displayInfo, string _rendererKey, int seqId)
        {
            DisplayInfo = _displayInfo;
            RendererKey = _rendererKey;
            SequenceId = seqId;
        }
    }

    /// <summary>
    /// FIFO of pending entries plus the batch and speedup state that BITSystem reads while playing
    /// them; the queue itself plays nothing.
    /// </summary>
    public class BITQueue
    {
        /// <summary>
        /// A LinkedList gives cheap removal from the front and direct access to the last node,
        /// which MarkEndOfBatch reads.
        /// </summary>
        private LinkedList<BITQueueTuple> queue;
        private BITSystem owningBITSystem;
        /// <summary>
        /// Next sequence id to hand out; it is never reset, so ids keep increasing across batches.
        /// </summary>
        private int seqId;
        /// <summary>
        /// Sequence id of the last entry present when the most recent batch was marked, or 0 if the
        /// queue was empty then.
        /// </summary>
        private int endOfLastBatch;
        private bool _speedup;

        public BITQueue(BITSystem _owningBITSystem)
        {
            queue = new LinkedList<BITQueueTuple>();
            owningBITSystem = _owningBITSystem;
        }

        /// <summary>
        /// Set by BITSystem.StartQueue before the coroutine starts and cleared by the coroutine
        /// once the queue drains, so it stays true while the last dequeued entry is still
        /// animating.
        /// </summary>
        public bool IsRunning { get; set; }

        /// <summary>
        /// The viewer whose animation is playing right now, or null between entries;
        /// SpeedupLastBatch uses it to hurry the one already on screen.
        /// </summary>
        public BITViewer CurrentViewer { get; set; }

        /// <summary>
        /// Invoked after each entry's animation completes, with the entry that was shown.
        /// </summary>
        public Action<BITQueueTuple> OnBITInfoDisplayed { get; set; }

        /// <summary>
        /// Invoked once the queue is empty, before the viewers' linger timeout starts.
        /// </summary>
        public Action OnBITQueueFinished { get; set; }

        /// <summary>
        /// Returns the id given to this entry: on a fresh queue the first call returns 0 and the
        /// second returns 1.
        /// </summary>
        public int Enqueue(IBITDisplayInfo info, string rendererKey)
        {
            var current = seqId;
            queue.AddLast(new BITQueueTuple(info, rendererKey, seqId++));
            return current;
        }

        /// <summary>
        /// The list must not be empty, because an empty LinkedList has a null First node; check
        /// IsEmpty before calling this or Dequeue.
        /// </summary>
        public BITQueueTuple Current()
        {
            return queue.First.Value;
        }

        public int CurrentId
        {
            get{
                return Current().SequenceId;
            }
        }

        public BITQueueTuple Dequeue()
        {
            BITQueueTuple first = Current();
            queue.RemoveFirst();
            return first;
        }

        public bool IsEmpty()
        {
            return queue.Count <= 0;
        }
 
        /// <summary>
        /// Being empty is not enough, because the last dequeued entry may still be animating while
        /// IsRunning is true.
        /// </summary>
        public bool IsFinished()
        {
            return IsEmpty() && !IsRunning;
        }

        /// <summary>
        /// Entries up to and including this id play in speedup mode; SpeedupLastBatch sets it.
        /// </summary>
        public int SpeedUpToId { get; set; }

        public bool Speedup{
            get{
                return _speedup;
            }
        }

        /// <summary>
        /// Records where the current batch ends, so a later SpeedupLastBatch knows how far to
        /// fast-forward. For example, with ids 0 to 2 queued, endOfLastBatch becomes 2; on an empty
        /// queue it falls back to 0.
        /// </summary>
        public void MarkEndOfBatch()
        {
            endOfLastBatch = 0;
            if (queue.Count > 0 && queue.Last!=null)
            { 
                endOfLastBatch = queue.Last.Value.SequenceId;
            }
        }

        /// <summary>
        /// Called by the playing coroutine once an entry at or beyond SpeedUpToId has been shown.
        /// </summary>
        public void StopSpeedup()
        {
            _speedup = false;
            DebugLog.Debug("Stopped speeding up");
        }

        /// <summary>
        /// Does nothing when no entries are waiting. Otherwise it fast-forwards to the last marked
        /// batch end and also speeds up the viewer already animating. Example: batch one holds ids
        /// 0 to 2 and is marked at 2; while it plays, ids 3 and 4 arrive and StartQueue runs again,
        /// so SpeedUpToId becomes 2 and the rest of batch one hurries out before 3 and 4 play
        /// normally.
        /// </summary>
        public void SpeedupLastBatch()
        {
            if (queue.Count > 0)
            {
                SpeedUpToId = endOfLastBatch;
                _speedup = true;

                if (CurrentViewer != null)
                {
                    CurrentViewer.Speedup();
                }

                DebugLog.Debug("Speeding up last batch until ({0})", SpeedUpToId);
            }
        }
    }

    /// <summary>
    /// Scene component that owns the viewer prefabs and runs the queue playback coroutines; it is
    /// also the visitor that turns each info type into a viewer.
    /// </summary>
    [Serializable]
    public class BITSystem : MonoBehaviour, IBITDisplayInfoVisitor
    {
        /// <summary>
        /// Filled in through the Unity inspector; each tuple maps a renderer key to a viewer
        /// prefab.
        /// </summary>
        public List<ViewPrefabTuple> BITViewerPrefabList;

        /// <summary>
        /// Built from BITViewerPrefabList in Awake and null until then, in which case no viewer can
        /// be created.
        /// </summary>
        private Dictionary<string, GameObject> viewerPrefabs;

        /// <summary>
        /// Seconds the finished viewers stay in the scene after the queue drains, before they are
        /// destroyed.
        /// </summary>
        private float queueTimeout = 6.0f;

        private static BITSystem _instance;
        /// <summary>
        /// Looks up the first BITSystem in the scene on first use and caches it; the static
        /// StartQueue and CreateNewQueue need one to exist.
        /// </summary>
        private static BITSystem instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType(typeof(BITSystem)) as BITSystem;
                }
                return _instance;
            }
        }

        public BITSystem()
        {
        }

        private void Awake()
        {
            // Indexes the prefabs by key for the per-entry lookups in CreateInfoViewerForKey.
            viewerPrefabs = BITViewerPrefabList.ToDictionary(tuple => tuple.Identifier, tuple => tuple.Prefab);
            foreach (ViewPrefabTuple prefabTuple in BITViewerPrefabList)
            {
                // The prefabs are deactivated so the templates themselves never appear; the
                // viewers shown are instances made from them.
                prefabTuple.Prefab.SetActive(false);
            }
        }

        /// <summary>
        /// Returns null when the key is unknown, when Awake has not run yet, or when the
        /// instantiated viewer is not a BITInfoViewer for T.
        /// </summary>
        private BITInfoViewer<T> CreateInfoViewerForKey<T>(string key)
        {
            BITViewer viewer = null;
            if (viewerPrefabs != null && viewerPrefabs.ContainsKey(key))
            {
                viewer = GameLoader.InstantiatePrefab<BITViewer>(viewerPrefabs[key]);
            }

            return viewer as BITInfoViewer<T>;
        }

        /// <summary>
        /// Instantiates the viewer for the key and hands it the info, so the viewer can fill in its
        /// content before it animates.
        /// </summary>
        private BITViewer GetViewerForRenderKey<T>(T info, string key)
        {
            // Apply model data to view
            BITInfoViewer<T> viewer = CreateInfoViewerForKey<T>(key);
            viewer.Show(info);

            return viewer;
        }

        /// <summary>
        /// These typed overloads are the visitor side. Each info class calls the overload for its
        /// own type from GetViewerForRenderKeyAccept, which fixes T for the generic helper.
        /// </summary>
        public BITViewer GetViewerForRenderKey(BITDamageInfo info, string key)
        {
            return GetViewerForRenderKey<BITDamageInfo>(info, key);
        }
        
        public BITViewer GetViewerForRenderKey(BITCritDamageInfo info, string key)
        {
            return GetViewerForRenderKey<BITCritDamageInfo>(info, key);
        }        

        public BITViewer GetViewerForRenderKey(BITBonusDamageInfo info, string key)
        {
            return GetViewerForRenderKey<BITBonusDamageInfo>(info, key);
        }

        public BITViewer GetViewerForRenderKey(BITGenericIconTextInfo info, string key)
        {
            return GetViewerForRenderKey<BITGenericIconTextInfo>(info, key);
        }

        public BITViewer GetViewerForRenderKey(BITLootWagonTextInfo info, string key)
        {
            return GetViewerForRenderKey<BITLootWagonTextInfo>(info, key);
        }

        public BITViewer GetViewerForRenderKey(BITLootWagonTextFail info, string key)
        {
            return GetViewerForRenderKey<BITLootWagonTextFail>(info, key);
        }

        public BITViewer GetViewerForRenderKey(BITMortarChargingInfo info, string key)
        {
            return GetViewerForRenderKey<BITMortarChargingInfo>(info, key);
        }

        public BITViewer GetViewerForRenderKey(BITResourceInfo info, string key)
        {
            return GetViewerForRenderKey<BITResourceInfo>(info, key);
        }

        /// <summary>
        /// Coroutine that plays a queue to the end. The loop re-checks IsEmpty after every
        /// animation, so entries enqueued while it runs are played by this same coroutine.
        /// </summary>
        IEnumerator processQueue(BITQueue queue, Transform position)
        {
            // A scene-level copy of the target's position, rotation and scale, used as the follow
            // target when follow compares as null; it is destroyed together with the viewers.
            GameObject temp = new GameObject();
            temp.transform.position = position.position;
            temp.transform.rotation = position.rotation;
            temp.transform.localScale = position.localScale;
            Transform tTransform = temp.transform;

            Transform follow = position; 
            List<BITViewer> viewers = new List<BITViewer>();
            // Handles one entry at a time: each animation is awaited before the next entry is
            // dequeued.
            while (!queue.IsEmpty())
            {
                BITQueueTuple next = queue.Dequeue();
                IBITDisplayInfo info = next.DisplayInfo;
                string rendererKey = next.RendererKey;

                // Double dispatch: the entry calls back into this system's overload for its
                // concrete type.
                BITViewer viewer = info.GetViewerForRenderKeyAccept(this, rendererKey);

                // Only targets that carry a UIWidget get the viewer parented, placed at the local
                // origin and set to unit scale; for other targets the animation just follows them.
                if (position != null && position.gameObject.GetComponent<UIWidget>() != null)
                {
                    viewer.gameObject.transform.parent = position;
                    viewer.gameObject.transform.localPosition = Vector3.zero;
                    viewer.gameObject.transform.localScale = Vector3.one;
                }

                if (follow == null)
                {
                    follow = tTransform;
                }

                // Exposed so that a SpeedupLastBatch call from StartQueue can reach the animation
                // in progress.
                queue.CurrentViewer = viewer;

                if (queue.Speedup){
                    DebugLog.Debug("Starting BIT with Speedup ({0})",next.SequenceId);
                }

                // The speedup flag is passed when the animation starts, so a speedup requested
                // mid-animation reaches this viewer only through CurrentViewer.
                yield return StartCoroutine(viewer.DisplayAnimation(follow, queue.Speedup));

                if (queue.OnBITInfoDisplayed != null)
                {
                    queue.OnBITInfoDisplayed(next);
                }

                // Example: with SpeedUpToId 2, showing entry 2 ends the speedup, and entry 3 plays
                // at normal pace.
                if (queue.Speedup && queue.SpeedUpToId <= next.SequenceId)
                {
                    queue.StopSpeedup();
                    DebugLog.Debug("Stopping BIT Speedup ({0})",next.SequenceId);
                }

                queue.CurrentViewer = null;

                // Kept so they can all be destroyed together after the linger timeout.
                viewers.Add(viewer);
            }

            // Cleared before the finished callback, so handlers see IsFinished as true and a new
            // StartQueue starts a fresh coroutine.
            queue.IsRunning = false;
            if (queue.OnBITQueueFinished != null)
            {
                queue.OnBITQueueFinished();
            }

            // Viewers remain for queueTimeout seconds after playback; any already destroyed
            // elsewhere are skipped in the loop below.
            yield return new WaitForSeconds(queueTimeout);

            foreach (BITViewer v in viewers)
            {
                if (v != null && v.gameObject != null)
                {
                    Destroy(v.gameObject);
                }
            }
            Destroy(temp);
        }

        /// <summary>
        /// Entry point for playback. If a coroutine is already draining this queue, the pending
        /// entries are hurried instead of starting a second coroutine. SpeedupLastBatch must run
        /// before MarkEndOfBatch so that it uses the previous batch end, not the new one.
        /// </summary>
        public static void StartQueue(BITQueue queue, Transform position)
        {
            if(queue.IsRunning)
            {
                queue.SpeedupLastBatch();
                queue.MarkEndOfBatch();
                return;
            }
            queue.IsRunning = true;
            // Marks the end of the first batch so that a later call can fast-forward to it.
            queue.MarkEndOfBatch();

            instance.StartCoroutine(instance.processQueue(queue, position));
        }

        /// <summary>
        /// The new queue keeps the scene's BITSystem as its owner.
        /// </summary>
        public static BITQueue CreateNewQueue()
        {
            return new BITQueue(instance);
        }
    }

    namespace Types
    {
        //Damage
        public class BITDamageInfo : IBITDisplayInfo
        {
            /// <summary>
            /// Damage holds an absolute amount, or a fraction when isPercentage is true;
            /// comparisionType only chooses the sign prefix.
            /// </summary>
            public BITDamageInfo(float damage, DamageType damageType, ComparisionType comparisionType = ComparisionType.Neutral, bool isPercentage = false)
            {
                Damage = damage;
                DamageType = damageType;
                ComparisionType = comparisionType;
                IsPercentage = isPercentage;
            }

            public virtual DamageType DamageType { get; set;}
            public virtual float Damage { get; set;}
            public virtual bool IsPercentage { get; set; }
            public virtual ComparisionType ComparisionType { get; set; }
            /// <summary>
            /// Builds the label from a sign and a value: "-" for Negative, "+" for Positive and
            /// nothing for Neutral, followed by the value truncated to an int. Example: Damage 37.9
            /// with Neutral gives "37".
            /// </summary>
            public virtual string DamageString 
            { 
                get
                { 
                    string prefix = string.Empty;
                    if (ComparisionType == ComparisionType.Negative)
                    { 
                        prefix = "-";
                    }
                    if (ComparisionType == ComparisionType.Positive)
                    {
                        prefix = "+";
                    }

                    // Fractions are scaled by 100, and above 100 only the excess is shown.
                    // Example: 1.25 with Positive becomes 125, then 25, giving "+25%"; 0.4 with
                    // Neutral gives "40%".
                    if (IsPercentage)
                    {
                        float percentageValue = Damage * 100.0f;

                        if (percentageValue > 100)
                        {
                            percentageValue -= 100;
                        }

                        prefix += string.Format("{0}%", (int)percentageValue);
                    }
                    else
                    {
                        prefix += string.Format("{0}", (int)Damage);
                    }
                    return prefix;
                }
            }
            /// <summary>
            /// Icon name chosen by damage type.
            /// </summary>
            public virtual string DamageIcon
            {
                get
                {
                    return NamingConventions.Assets.RegimentAttackIconByType(DamageType);
                }
            }

            public virtual BITViewer GetViewerForRenderKeyAccept(IBITDisplayInfoVisitor visitor, string key)
            {
                return visitor.GetViewerForRenderKey(this, key);
            }
        }

        // Crit
        public class BITCritDamageInfo : BITDamageInfo
        {
            /// <summary>
            /// The displayed Damage is the crit amount with a "+" sign; the plain base damage is
            /// kept separately as a Neutral BITDamageInfo.
            /// </summary>
            public BITCritDamageInfo(float baseDamage, DamageType damageType, float critDamage) : base(critDamage, damageType, ComparisionType.Positive, false)
            {
                BaseDamage = new BITDamageInfo(baseDamage, damageType);
            }

            public BITDamageInfo BaseDamage { get; set; }

            public virtual string CritIcon
            {
                get{
                    return NamingConventions.Assets.StatsIcon(StatType.CriticalChance);
                }
            }

            public virtual string CritPrefix
            {
                get
                {
                    return LocalizationManager.GetLocalizedString("BIT_CRIT");
                }
            }

            /// <summary>
            /// Overridden so the visitor picks the crit overload instead of the plain damage one.
            /// </summary>
            public override BITViewer GetViewerForRenderKeyAccept(IBITDisplayInfoVisitor visitor, string key)
            {
                return visitor.GetViewerForRenderKey(this, key);
            }
        }

        /// <summary>
        /// Reuses the crit display, with a lightning icon and prefix in its place.
        /// </summary>
        public class BITLightningDamageInfo : BITCritDamageInfo
        {
            public BITLightningDamageInfo(float baseDamage, DamageType damageType, float litDamage) : base(baseDamage, damageType, litDamage)
            {  
            }

            public override string CritIcon
            {
                get{
                    return NamingConventions.Assets.StatsIcon(StatType.LightningJumpChance);
                }
            }

            public override string CritPrefix
            {
                get
                {
                    return LocalizationManager.GetLocalizedString("BIT_LIT");
                }
            }
            
            /// <summary>
            /// The cast selects the crit overload, since the visitor has no overload for this type,
            /// so lightning entries use the crit viewer.
            /// </summary>
            public override BITViewer GetViewerForRenderKeyAccept(IBITDisplayInfoVisitor visitor, string key)
            {
                return visitor.GetViewerForRenderKey((BITCritDamageInfo)this, key);
            }
        }

        /// <summary>
        /// Shows damage-over-time events as a bonus-damage line, with the ability's localized title
        /// as its text.
        /// </summary>
        public class BITFireDamageInfo : BITBonusDamageInfo
        { 
            public BITFireDamageInfo(DamageReceivedEvent damageEvent)
            {
                Damage = damageEvent.Damage;
                DamageType = DamageType.Magical;
                Icon = NamingConventions.Assets.RegimentAttackIconByType(DamageType.Magical);

                // RainOfFire is also the fallback when the event type matches none of the
                // branches.
                AbilityTypes ability = AbilityTypes.RainOfFire;
                
                if (damageEvent.Type == DamageReceivedEventType.RainOfFire)
                {
                    ability = AbilityTypes.RainOfFire;
                }
                else if (damageEvent.Type == DamageReceivedEventType.Corrupt)
                {
                    ability = AbilityTypes.TreeOfCorruption;
                }
                else if (damageEvent.Type == DamageReceivedEventType.TaintingPresence)
                {
                    // Only this case replaces the magical-damage icon set above.
                    Icon = "Generic_Icon_TaintingPresence";
                    ability = AbilityTypes.TaintingPresence;
                }

                Text = LocalizationManager.GetLocalizedString(NamingConventions.Localization.AbilityTitle(ability));
                
            }


        }

        /// <summary>
        /// The unit name is localized from the given key; the description is a fixed localized
        /// string.
        /// </summary>
        public class BITLootWagonTextInfo : IBITDisplayInfo
        {
            public string UnitName;
            public string Description; 

            public BITLootWagonTextInfo(string i18nTitle)
            {
                UnitName = LocalizationManager.GetLocalizedString(i18nTitle);
                Description = LocalizationManager.GetLocalizedString("BIT_Loot_Collected");
            }

            public BITViewer GetViewerForRenderKeyAccept(IBITDisplayInfoVisitor visitor, string key)
            {
                return visitor.GetViewerForRenderKey(this, key);
            }
        }

        public class BITMortarChargingInfo : IBITDisplayInfo
        {
            public string Description; 

            public BITMortarChargingInfo()
            {
                Description = LocalizationManager.GetLocalizedString("BIT_Mortar_Charging");
            }

            public BITViewer GetViewerForRenderKeyAccept(IBITDisplayInfoVisitor visitor, string key)
            {
                return visitor.GetViewerForRenderKey(this, key);
            }
        }

        public class BITLootWagonTextFail : IBITDisplayInfo
        {
            public string Description; 

            public BITLootWagonTextFail()
            {
                Description = LocalizationManager.GetLocalizedString("BIT_Loot_Failed");
            }

            public BITViewer GetViewerForRenderKeyAccept(IBITDisplayInfoVisitor visitor, string key)
            {
                return visitor.GetViewerForRenderKey(this, key);
            }
        }
    }
}
