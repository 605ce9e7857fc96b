/*
 * Exposes the spawn points of a regiment display and clears what was spawned under them. Each
 * Clear method destroys the children of its spawn transforms. Unity defers Destroy to the end of
 * the frame, so childCount doesn't change during the loop and indexing forward still visits every
 * child. SetRelicChestState keeps exactly one of the opened and closed chest objects active.
 */
using UnityEngine;

public class RegimentCornerController : MonoBehaviour
{
	public Transform _regimentSpawn;
	public Transform[] _genericRegimentSpawn;
	public Transform _bannerSpawn;
	public Transform _relicSpawn;
	public Camera _camera;

	public Transform _RegimentSpawn
	{
		get {
			return _regimentSpawn;
		}
	}
	
	public Transform[] _GenericRegimentSpawn {
		get {
			return _genericRegimentSpawn;
		}
	}
		
	public Transform _BannerSpawn {
		get {
			return _bannerSpawn;
		}
	}		
	
	public Transform _RelicSpawn {
		get {
			return _relicSpawn;
		}
	}		

	#region Module regiment corner banners
	public void ClearBanners()
	{
		for(int i=0; i < _bannerSpawn.childCount; i++)
		{
			Destroy(_bannerSpawn.GetChild(i).gameObject);
		}
	}
	#endregion
	
	#region Module regiment corner relics
	public GameObject relicChestOpened;
	public GameObject relicChestClosed;
	
	public void ClearRelic()
	{
		for(int i=0; i < _relicSpawn.childCount; i++)
		{
			Destroy(_relicSpawn.GetChild(i).gameObject);
		}
	}
	#endregion

	public void ClearGenericRegiments()
	{
		for(int i=0; i < _genericRegimentSpawn.Length; i++)
		{
			Transform spawn = _genericRegimentSpawn[i];
			for(int j=0; j < spawn.childCount; j++)
			{
				Destroy(spawn.GetChild(j).gameObject);
			}
		}
	}

	private Transform[] _spawnPoints;

	public void SetRelicChestState(bool isOpened)
	{
		relicChestOpened.SetActive(isOpened);
		relicChestClosed.SetActive(!isOpened);
	}
}
