/*
 * A MonoBehaviour whose Start and Update methods have empty bodies.
 */
using UnityEngine;

public class LE_TileCommands : MonoBehaviour
{

	void Start ()
    {
		
	}

	void Update () 
	{


	}
}
