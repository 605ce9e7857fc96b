/*
 * Declares commands that clear the selected 3D world map indicator or select one by shire id.
 */
namespace HeroUI.Presenter.Actions
{
    public interface IWorldMap3DActions
    {
        void DeselectCurrent3DIndicator();
        void Select3DIndicator(string shireId);
    }
}
