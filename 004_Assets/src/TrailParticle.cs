// A trail that follows its pivot until it is returned to the pool.
public class TrailParticle : AParticle
{
    public TrailParticle(string name) : base(name)
    {
    }

    /// <summary>
    /// The resource path comes from the name given to the constructor.
    /// </summary>
    protected override string Path
    {
        get { return NamingConventions.Paths.TrailParticlePath(_name); }
    }
}
