// Stand-in for Entitas.CodeGenerator.SingleEntityAttribute of the Entitas code generator: marks a component
// that at most one entity of its repository holds, reached through the repository itself.
using System;

namespace Entitas.CodeGenerator
{
    public class SingleEntityAttribute : Attribute
    {
    }
}
