/*
 * Change set for the transient state: same dictionaries plus PVSE and boss metadata, no merchant
 * field, and a list of removed locked regiment keys.
 */
using System.Collections.Generic;

public class ParsedTransientStateDiff
{
	public Dictionary<string, ParsedShopChestPreconditionValidity> shopItemValidity;
	public Dictionary<string, ParsedShopItemDetails> shopItemDetails;
	public Dictionary<string, ParsedStatefulRegiment> lockedRegiments;
	public Dictionary<string, JsonParsedItemState> lockedRegimentItems;
	public List<string> removedLockedRegiments;
	public PVSEMetaData pvseMetaData;
	public Dictionary<string, BossMetaData> bosses;
}
