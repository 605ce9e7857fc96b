/*
 * Holds one static EntityRepository that callers reach through Repo.core. cleanupCore destroys its
 * entities and, unless told otherwise, replaces it with a new repository.
 */
using Entitas;

public class Repo
{
	private EntityRepository _core;

	public Repo () 
	{
		_core = new EntityRepository(3);
	}

	public static Repo singleton = new Repo();
	
	public static void cleanupAll(bool withRecreation = true)
	{
		cleanupCore(withRecreation);
	}
	
	public static void cleanupCore(bool withRecreation = true)
	{
		singleton._core.DestroyAllEntities();
		if (withRecreation) {
			singleton._core = new EntityRepository(3);
		}
	}

	public static EntityRepository core {
		get{
			return singleton._core;
		}
	}
}
