/*
 * Builds the view for a tile item by loading a model from "Models/Battlefield/" plus the item id.
 * It instantiates the model under a new empty GameObject named "Item_" plus the id, wraps it in a
 * 3D view and a TileItemView placed at the tile's position, and passes the result to onLoad. The
 * caller gets the view only through that callback, from inside the load callback.
 */
using System;
using BattleLogic.Tiles;
using BattleExtension.Configuration;
using BattleExtension;
using UnityEngine;

namespace BattleView
{
public class TileItemViewFactory : ITileItemViewFactory
{	
	public TileItemViewFactory()
	{
	}
	
	public void BuildView(TileItem item, TileView tileView, IItemData itemData, Action<TileItemView> onLoad)
	{
		var path = "Models/Battlefield/" + itemData.ItemId;
		DebugLog.Info(path);

		ResourcesManager.Instance.LoadAsync<GameObject>(path, (meshPrefab) => 
		{
			GameObject meshGameObject =  GameObject.Instantiate(meshPrefab) as GameObject;
			
			GameObject tileItemView = new GameObject ();
			tileItemView.name = "Item_"+itemData.ItemId;
			
			meshGameObject.transform.parent = tileItemView.transform;
			// Zeroing the local position puts the mesh on the wrapper's origin, so the later
			// SetPosition call places the model exactly on the tile.
			meshGameObject.transform.localPosition = Vector3.zero;

			TIleItem3dView tile3D = new TIleItem3dView(meshGameObject);

				TileItemView tileItemViewInstance = new TileItemView (item, tile3D, tileItemView);
				tileItemViewInstance.SetPosition (tileView.Position ());

				onLoad.Invoke (tileItemViewInstance);

				return;
 		});
	}
}
}
