// Stand-in for Entitas.EntityRepository of the Entitas entity component system: makes and destroys
// entities and keeps a collection of the entities that each matcher matches.
// Partial: the code generated from the game's components adds its members (hasX, x, SetX, ReplaceX, RemoveX).
using System.Collections.Generic;

namespace Entitas
{
    public partial class EntityRepository
    {
        private readonly int _totalComponents;
        private readonly List<Entity> _entities = new List<Entity>();
        private readonly Dictionary<IEntityMatcher, EntityCollection> _collections = new Dictionary<IEntityMatcher, EntityCollection>();

        public EntityRepository(int totalComponents)
        {
            _totalComponents = totalComponents;
        }

        public Entity CreateEntity()
        {
            var entity = new Entity(_totalComponents);
            entity.OnComponentChanged += UpdateCollections;
            _entities.Add(entity);
            return entity;
        }

        public void DestroyEntity(Entity entity)
        {
            entity.RemoveAllComponents();
            entity.OnComponentChanged -= UpdateCollections;
            _entities.Remove(entity);
        }

        public void DestroyAllEntities()
        {
            foreach (var entity in _entities.ToArray())
            {
                DestroyEntity(entity);
            }
        }

        public EntityCollection GetCollection(IEntityMatcher matcher)
        {
            EntityCollection collection;
            if (!_collections.TryGetValue(matcher, out collection))
            {
                collection = new EntityCollection(matcher);
                foreach (var entity in _entities)
                {
                    collection.Update(entity);
                }
                _collections.Add(matcher, collection);
            }
            return collection;
        }

        private void UpdateCollections(Entity entity, int index)
        {
            foreach (var collection in _collections.Values)
            {
                if (System.Array.IndexOf(collection.Matcher.Indices, index) >= 0)
                {
                    collection.Update(entity);
                }
            }
        }
    }
}
