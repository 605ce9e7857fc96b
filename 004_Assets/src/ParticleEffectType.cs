/// <summary>
/// Particle effect kinds, with None declared last rather than as the zero default.
/// </summary>
public enum ParticleEffectType
{
	CounterShockGlow,
	BloodFrenzy,
	None
}
