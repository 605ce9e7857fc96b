// Stand-in for Entitas.IEntityMatcher and Entitas.Matcher of the Entitas entity component system:
// a matcher matches the entities that hold all of its component indices.
// Partial: the code generated from the game's components adds a matcher per component (Matcher.X).
namespace Entitas
{
    public interface IEntityMatcher
    {
        int[] Indices { get; }
        bool Matches(Entity entity);
    }

    public partial class Matcher : IEntityMatcher
    {
        public int[] Indices { get; private set; }

        private Matcher(int[] indices)
        {
            Indices = indices;
        }

        public static Matcher AllOf(params int[] indices)
        {
            return new Matcher(indices);
        }

        public bool Matches(Entity entity)
        {
            foreach (var index in Indices)
            {
                if (!entity.HasComponent(index))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
