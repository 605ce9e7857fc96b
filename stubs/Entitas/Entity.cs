// Stand-in for Entitas.Entity of the Entitas entity component system: an entity holds at most one
// component per component index and tells its repository when a component is set or removed.
// Partial: the code generated from the game's components adds its members (hasX, x, ReplaceX).
using System;

namespace Entitas
{
    public partial class Entity
    {
        public delegate void EntityChanged(Entity entity, int index);

        public event EntityChanged OnComponentChanged;

        private readonly IComponent[] _components;

        public Entity(int totalComponents)
        {
            _components = new IComponent[totalComponents];
        }

        public bool HasComponent(int index)
        {
            return _components[index] != null;
        }

        public IComponent GetComponent(int index)
        {
            if (_components[index] == null)
            {
                throw new InvalidOperationException("Entity has no component at index " + index);
            }
            return _components[index];
        }

        /// <summary>sets the component at index, adding it or replacing the one there</summary>
        public void ReplaceComponent(int index, IComponent component)
        {
            _components[index] = component;
            Changed(index);
        }

        public void RemoveComponent(int index)
        {
            if (_components[index] == null)
            {
                throw new InvalidOperationException("Entity has no component at index " + index);
            }
            _components[index] = null;
            Changed(index);
        }

        public void RemoveAllComponents()
        {
            for (int index = 0; index < _components.Length; index++)
            {
                if (_components[index] != null)
                {
                    RemoveComponent(index);
                }
            }
        }

        private void Changed(int index)
        {
            if (OnComponentChanged != null)
            {
                OnComponentChanged(this, index);
            }
        }
    }
}
