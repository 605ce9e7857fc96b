using UnityEngine;

/// <summary>
/// Detta är ett skript som kan läggas på till exempel ljus för character, 
/// då man vill att MeshMerger ska ignorera dessa.
/// </summary>
public class IgnoreMeshMerger : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
}
