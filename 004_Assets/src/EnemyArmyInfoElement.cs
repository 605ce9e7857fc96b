/*
 * One row of an enemy army list; Show copies a class icon sprite name, an amount text and a unit
 * name onto its widgets.
 */
using UnityEngine;

public class EnemyArmyInfoElement : MonoBehaviour {
	
	public UISprite classSprite;
	public UILabel amountLabel;
	public UILabel unitNameLabel;
	
	public void Show(string classIconSpriteName, string amount, string localizedUnitName)
	{
		classSprite.spriteName = classIconSpriteName;
		amountLabel.text = amount;
		unitNameLabel.text = localizedUnitName;
	}
}
