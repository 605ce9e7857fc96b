/*
 * Exposes camera shake strengths from a parsed shake config as float properties. Each getter casts
 * the config field on every access, so values follow the wrapped object. The killing-blow strength
 * comes from its unitKilled field.
 */
using Parsed.GameConfig;

namespace BattleView
{
	public class BattleCameraInfo : IBattleCameraInfo
	{
	    private ParsedCameraShakeConfig _shakeConfig;

	    public BattleCameraInfo(ParsedCameraShakeConfig cameraShake)
	    {
	        _shakeConfig = cameraShake;
	    }

        public float ShakeRainOfFire { get { return (float)_shakeConfig.rainOfFire; } }
		public float ShakeNovaBase { get { return (float)_shakeConfig.novaBase; } }
		public float ShakeNovaIncrement { get { return (float)_shakeConfig.novaIncrement; } }
		public float ShakeCriticalHit { get { return (float)_shakeConfig.criticalHit; } }
		public float ShakeClassBonus { get { return (float)_shakeConfig.classBonus; } }
		public float ShakeKillingBlow { get { return (float)_shakeConfig.unitKilled; } }
	}
}
