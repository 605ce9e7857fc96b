// Stand-in for Entitas.IReactiveSubEntitySystem of the Entitas entity component system: a system that runs
// on the entities that came into its matcher's collection since it last ran (see ReactiveEntitySystem).
namespace Entitas
{
    public interface IReactiveSubEntitySystem
    {
        IEntityMatcher GetTriggeringMatcher();
        EntityCollectionEventType GetEventType();
        void Execute(Entity[] entities);
    }
}
