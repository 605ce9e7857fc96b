/*
 * Expedition state: count, unlocked slot ids and reward previews per key; a job holds expedition
 * id and availability time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class ParsedExpeditionData
{
    public Int32  expeditionCount;
    public List<String> unlockedRegimentSlots;
    public Dictionary<String, List<ParsedRewardPreview>> rewardPreviews;
}


public class ParsedExpeditionJob
{
    public string expeditionId = String.Empty;
    public int availableAt = -1;
}
