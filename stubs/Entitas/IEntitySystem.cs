// Stand-in for Entitas.IEntitySystem of the Entitas entity component system: a system run once a frame.
namespace Entitas
{
    public interface IEntitySystem
    {
        void Execute();
    }
}
