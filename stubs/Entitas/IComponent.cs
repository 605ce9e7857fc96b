// Stand-in for Entitas.IComponent of the Entitas entity component system: what an entity's components are.
namespace Entitas
{
    public interface IComponent
    {
    }
}
