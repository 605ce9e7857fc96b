using UnityEngine;

// A particle that plays once: with a timer it finishes and is destroyed after its particle system's duration.
public class NormalParticle : AParticle
{
    private readonly TimerController _timer;

    public NormalParticle(string name, TimerController timer = null) : base(name)
    {
        _timer = timer;
    }

    protected override string Path
    {
        get { return NamingConventions.Paths.NormalParticlePath(_name); }
    }

    protected override void OnLoaded()
    {
        if (_timer != null)
        {
            var system = _instance.GetComponentInChildren<ParticleSystem>();
            // Uses the duration of the first ParticleSystem in the instance or its children, or 1
            // second if there is none. Without a timer, nothing here destroys the particle.
            _timer.ScheduleEvent(system != null ? system.duration : 1f, () =>
            {
                Destroy();
                Finish();
            }, 0, string.Empty);
        }
    }
}
