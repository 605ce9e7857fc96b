/*
 * Lists tutorial topics, such as terrain tiles, the RPS variants, and objects like barrels and
 * mortar.
 */
namespace Tutorial.Steps
{
	public enum TutorialType
	{
		Highground,
		Forest,
		Swamp,
		Village,
		Tower,
		RPS_Simple,
		RPS_Advanced,
		LootWagon,
		Barrels,
		Mortar
	}
}
