/*
 * Camera shake amounts for rain of fire, criticals, class bonus and killing blows, plus a base and
 * increment for nova.
 */
namespace BattleView {
    public interface IBattleCameraInfo {
        float ShakeRainOfFire { get; }
        float ShakeNovaBase { get; }
        float ShakeNovaIncrement { get; }
        float ShakeCriticalHit { get; }
        float ShakeClassBonus { get; }
        float ShakeKillingBlow { get; }
    }
}
