namespace Factories
{
    /// <summary>
    /// Makes instances of the world's prefabs (not the UI's) from their resource path.
    /// </summary>
    public interface IPrefabFactory
    {
        /// <summary>
        /// Instances are given back through their Dispose so the factory can reclaim them.
        /// </summary>
        T GetInstance<T>(string path) where T : FactoryPrefab;
    }
}
