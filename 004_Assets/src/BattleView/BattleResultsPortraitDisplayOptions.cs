/*
 * Portrait display options; DisableCollider defaults to false in a new struct.
 */
namespace BattleView {
    public struct BattleResultsPortraitDisplayOptions {
        public bool DisableCollider;
    }
}
