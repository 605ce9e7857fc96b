/*
 * Tells the two regiment grid contexts apart: barracks and drill sergeant.
 */
namespace HeroUI.Screens.RegimentGrid {

	public enum RegimentGridType {
		Barracks,
		DrillSergeant,
	}

}
