using System.Collections.Generic;

// The particles a unit shows, by name; returning one to the pool removes and destroys it.
public class ParticleCollection
{
    private readonly Dictionary<string, List<AParticle>> _particles = new Dictionary<string, List<AParticle>>();

    public void AddParticle(AParticle particle)
    {
        List<AParticle> list;
        if (!_particles.TryGetValue(particle.GetName(), out list))
        {
            list = new List<AParticle>();
            _particles[particle.GetName()] = list;
        }
        list.Add(particle);
    }

    /// <summary>
    /// Removes and destroys the oldest particle added under this name. An unknown name or an empty
    /// list does nothing.
    /// </summary>
    public void ReturnParticleToPool(string name)
    {
        List<AParticle> list;
        if (_particles.TryGetValue(name, out list) && list.Count > 0)
        {
            list[0].Destroy();
            list.RemoveAt(0);
        }
    }
}
