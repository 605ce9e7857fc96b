/*
 * Screen contract; its lowercase name lets a Unity component satisfy it through the inherited name
 * property.
 */
using UnityEngine;

public interface IScreenView
{
	string name { get; }
	void Lock();
	void UnLock();
}
