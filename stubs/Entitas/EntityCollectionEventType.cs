// Stand-in for Entitas.EntityCollectionEventType of the Entitas entity component system: which change
// of a collection sets off a reactive system.
namespace Entitas
{
    public enum EntityCollectionEventType
    {
        OnEntityAdded
    }
}
