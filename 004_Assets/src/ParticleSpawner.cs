/// <summary>
/// The game flow's particle spawner: cleaned up with the other controllers when the game flow cleans up,
/// and destroyed with the game flow. Nothing in the game spawns through it, so it holds nothing to release.
/// </summary>
public class ParticleSpawner
{
    public void Cleanup()
    {
    }

    public void Destroy()
    {
    }
}
