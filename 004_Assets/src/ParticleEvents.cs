/// <summary>
/// Particle events: starting a particle, and starting or ending a trail.
/// </summary>
public enum ParticleEvents
{
    StartParticle,
    StartTrail,
    EndTrail
}
