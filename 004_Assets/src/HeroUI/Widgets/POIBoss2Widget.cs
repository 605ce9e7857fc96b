/*
 * Marker widget type with no members beyond its UIWidget base.
 */
namespace HeroUI.Widgets
{
	public class POIBoss2Widget : UIWidget<POIBoss2Widget>
	{
	}
}
