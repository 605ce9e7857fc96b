/*
 * Receives changes in a resource amount, and grants of the resource with an optional world origin.
 */
using UnityEngine;

namespace HeroUI.Presenter.Objects
{

	public interface IUserResourceChangeObserver
	{
		void ResourceChanged(int amount);
		void ResourceGranted(Vector3? origin);
	}

}
