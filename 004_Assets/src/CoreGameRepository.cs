/*
 * Attribute that tags components with the repository whose generated id class is
 * CoreGameComponentIds.
 */
using Entitas;
using Entitas.CodeGenerator;

public class CoreGameRepositoryAttribute : EntityRepositoryAttribute 
{
	public CoreGameRepositoryAttribute() 
	: base("CoreGameComponentIds") { }
}
