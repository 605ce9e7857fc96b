// Stand-in for Entitas.EntityCollection of the Entitas entity component system: the entities of a
// repository that a matcher matches; tells when an entity comes in or its matched components change.
using System;
using System.Collections.Generic;

namespace Entitas
{
    public class EntityCollection
    {
        public event Action<EntityCollection, Entity> OnEntityAdded;

        public IEntityMatcher Matcher { get; private set; }

        private readonly List<Entity> _entities = new List<Entity>();

        public EntityCollection(IEntityMatcher matcher)
        {
            Matcher = matcher;
        }

        /// <summary>the one entity in the collection, or null when there is none</summary>
        public Entity GetSingleEntity()
        {
            if (_entities.Count > 1)
            {
                throw new InvalidOperationException("Collection holds " + _entities.Count + " entities, expected one");
            }
            return _entities.Count == 0 ? null : _entities[0];
        }

        internal void Update(Entity entity)
        {
            if (Matcher.Matches(entity))
            {
                if (!_entities.Contains(entity))
                {
                    _entities.Add(entity);
                }
                if (OnEntityAdded != null)
                {
                    OnEntityAdded(this, entity);
                }
            }
            else
            {
                _entities.Remove(entity);
            }
        }
    }
}
