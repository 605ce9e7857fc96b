/*
 * Lists the availability entries attached to one shop item.
 */
using System.Collections.Generic;

public class ParsedShopItemDetails
{
	public List<ParsedShopItemAvailability> availabilities;
}
