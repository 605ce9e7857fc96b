/*
 * Exposes an inspector-filled array of pivot objects by index, treating the first as the torso and
 * returning null for a missing array or an index out of range.
 */
using UnityEngine;

public class CharacterParticlesPivots : MonoBehaviour
{
	private const int TORSO = 0;

    public GameObject[] _pivotPoints;
  
  	public bool UseSmoothCurves;

	public Transform GetTorso()
	{
		if(_pivotPoints != null && _pivotPoints.Length > 0)
		{
			return _pivotPoints[TORSO].transform;
		}
		
		return null;
	}
	
    public GameObject GetPivotPoint(int index)
    {
		if(_pivotPoints != null && index >= 0 && index < _pivotPoints.Length)
		{
			return _pivotPoints[index];
		}
		
        return null;
    }
    
}
