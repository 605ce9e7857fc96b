/*
 * Three maps from string key to integer: features, shop items and loading screens.
 */
using System.Collections.Generic;

public class ParsedUnlocks
{
	public Dictionary<string, int> features;
	public Dictionary<string, int> shopItems;
	public Dictionary<string, int> loadingScreens;
}
