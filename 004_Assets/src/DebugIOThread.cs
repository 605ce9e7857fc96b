/*
 * On start, sets the writer's output folder, then queues each texture's raw bytes under the
 * texture's name.
 */
using UnityEngine;

public class DebugIOThread : MonoBehaviour {

	public IOThread IO;
	public Texture2D[] Files;
	// Use this for initialization
	void Start () {
		IO.SetupIO("/Users/developer/GIT/Warlords/Crapp");
		foreach( Texture2D texture in Files)
		{
			IO.Write(texture.name, texture.GetRawTextureData());
		}
	}
}
