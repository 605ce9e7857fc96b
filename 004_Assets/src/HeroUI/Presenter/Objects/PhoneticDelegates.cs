/*
 * Mission kinds with fixed integer values from 0 to 3.
 */
namespace HeroUI.Presenter.Objects {
    public enum MissionType : int {
        Single = 0,
        Multiple = 1,
        Boss = 2,
        PVP = 3,
    }
}
