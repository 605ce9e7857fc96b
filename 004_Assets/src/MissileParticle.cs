/*
 * Spawns a missile effect at a start object, then, after a fixed flight time, moves it to the
 * target and finishes it.
 */
using UnityEngine;

// A missile that flies from a start pivot to its target and finishes when it hits.
public class MissileParticle : AParticle
{
    private const float FlightTime = 0.3f;

    private readonly TimerController _timer;
    private readonly bool _isLightning;

    public MissileParticle(string name, TimerController timer, bool isLightning) : base(name)
    {
        _timer = timer;
        _isLightning = isLightning;
    }

    protected override string Path
    {
        get { return NamingConventions.Paths.MissileParticlePath(_name); }
    }

    public void Load(GameObject start, Transform end)
    {
        Load(start.transform, false);
        // Lightning has no delay, so it lands at once.
        _timer.ScheduleEvent(_isLightning ? 0f : FlightTime, () =>
        {
            // If the instance is gone when the event fires, the missile is only finished, not
            // moved.
            if (_instance != null)
            {
                _instance.transform.position = end.position;
            }
            Finish();
        }, 0, string.Empty);
    }
}
