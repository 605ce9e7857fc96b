/*
 * Builds the enemy army list. ShowForArmy first destroys the previous rows. It then instantiates
 * one element prefab per regiment under the table and fills it with the class icon, the stack size
 * and a localized species-plus-rank name. Finally it asks the table to lay out its children.
 * Created rows are kept in _elements so that ClearElements can destroy them on the next call.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemyArmyInfoScrollView : MonoBehaviour
{
	public EnemyArmyInfoElement elementPrefab;
	public UITable table;
	
	private List<GameObject> _elements = new List<GameObject>();

	public void ShowForArmy(List<StatefulRegiment> regiments)
	{
		ClearElements();
		
		foreach(StatefulRegiment r in regiments)
		{
			EnemyArmyInfoElement element = Object.Instantiate(elementPrefab) as EnemyArmyInfoElement;
			// Passing false keeps the prefab's local transform relative to the table instead of
			// preserving its world position.
			element.transform.SetParent(table.transform, false);
			_elements.Add(element.gameObject);
			
			string classIconSpriteName = NamingConventions.Assets.ClassIcon(r._Class);
			string localizedUnitName = string.Format
			(
			    "{0} {1}",
                LocalizationManager.GetLocalizedString(NamingConventions.Localization.SpeciesTitle(r.species)),
			    LocalizationManager.GetLocalizedString(NamingConventions.Localization.LocalizedRegimentRankAsNumber(r._Level))
			);
			
			element.Show(classIconSpriteName, r._StackSize.ToString(), localizedUnitName);
		}

		// Runs once after every row has been parented, so the layout includes all the new
		// children.
		table.Reposition();
	}

	public void ClearElements()
	{
		foreach (GameObject element in _elements)
		{
			NGUITools.Destroy(element);
		}
		_elements.Clear();
	}
}
