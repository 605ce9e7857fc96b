namespace HeroUI.Presenter.Actions
{
    /// <summary>
    /// Selects and deselects the 3D indicators of the shires on the world map (through the world map's view controller).
    /// </summary>
    public class WorldMap3DActions : IWorldMap3DActions
    {
        public void DeselectCurrent3DIndicator()
        {
            // The loader is a WorldMapLoader only while the world map module is loaded; otherwise
            // the cast gives null and nothing happens.
            var loader = GameFlowManager._GameLoader as WorldMapLoader;
            if (loader != null && loader._WorldMapController != null) // none once the world map is destroyed for another module
            {
                loader._WorldMapController.DeselectCurrentlySelectedShire();
            }
        }

        public void Select3DIndicator(string shireId)
        {
            var loader = GameFlowManager._GameLoader as WorldMapLoader;
            if (loader != null)
            {
                loader._WorldMapController.SelectShire(shireId);
            }
        }
    }
}
