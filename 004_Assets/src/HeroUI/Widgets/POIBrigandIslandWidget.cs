/*
 * Marker widget type with no members beyond its UIWidget base.
 */
namespace HeroUI.Widgets
{
	public class POIBrigandIslandWidget : UIWidget<POIBrigandIslandWidget>
	{
	}
}
