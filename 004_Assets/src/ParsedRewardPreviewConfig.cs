/*
 * Two preview lists, rewards and crushing, plus one item loot preview.
 */
using System.Collections.Generic;

public class ParsedRewardPreviewConfig
{
	public List<ParsedRewardPreview> rewards;

	public List<ParsedRewardPreview> crushing;

	public ParsedRewardPreview itemLoot;
}
