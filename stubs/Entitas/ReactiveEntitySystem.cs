// Stand-in for Entitas.ReactiveEntitySystem of the Entitas entity component system: collects the entities
// that come into (or change in) the collection of a reactive system's matcher, and on Execute hands the
// collected entities to it, if there are any.
using System.Collections.Generic;

namespace Entitas
{
    public class ReactiveEntitySystem : IEntitySystem
    {
        private readonly IReactiveSubEntitySystem _subsystem;
        private readonly List<Entity> _collectedEntities = new List<Entity>();

        public ReactiveEntitySystem(EntityRepository repo, IReactiveSubEntitySystem subSystem)
        {
            _subsystem = subSystem;
            repo.GetCollection(subSystem.GetTriggeringMatcher()).OnEntityAdded += Collect;
        }

        private void Collect(EntityCollection collection, Entity entity)
        {
            if (!_collectedEntities.Contains(entity))
            {
                _collectedEntities.Add(entity);
            }
        }

        public void Execute()
        {
            if (_collectedEntities.Count == 0)
            {
                return;
            }
            var entities = _collectedEntities.ToArray();
            _collectedEntities.Clear();
            _subsystem.Execute(entities);
        }
    }
}
