/*
 * Holds shop item details and validity, locked regiments with their item states, PVSE metadata,
 * merchant cost and boss metadata, with the keyed collections stored as string dictionaries.
 */
using System.Collections.Generic;

public class ParsedTransientState
{
	public Dictionary<string, ParsedShopItemDetails> shopItemDetails;
	public Dictionary<string, ParsedShopChestPreconditionValidity> shopItemValidity;
	public Dictionary<string, ParsedStatefulRegiment> lockedRegiments;
	public Dictionary<string, JsonParsedItemState> lockedRegimentItems;
    public PVSEMetaData pvseMetaData;
	public ParsedMerchantTransientState merchant;
	public Dictionary<string, BossMetaData> bosses;
}
