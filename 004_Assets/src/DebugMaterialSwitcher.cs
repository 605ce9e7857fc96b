/*
 * On Start, passes this object's continent and battle names to the shared MaterialSwitcher.
 */
using UnityEngine;

public class DebugMaterialSwitcher : MonoBehaviour 
{
	public string Continent;
	public string Battle;

	// Use this for initialization
	void Start () 
	{
		MaterialSwitcher.Instance.LookForSwap (Continent, Battle, this.gameObject);
	}
}
