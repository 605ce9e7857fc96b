// Stand-in for Entitas.CodeGenerator.EntityRepositoryAttribute of the Entitas code generator: marks a
// component as belonging to the repository whose component indices are in the class named by tag.
using System;

namespace Entitas.CodeGenerator
{
    public class EntityRepositoryAttribute : Attribute
    {
        public readonly string tag;

        public EntityRepositoryAttribute(string tag)
        {
            this.tag = tag;
        }
    }
}
