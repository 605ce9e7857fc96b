/*
 * Shows or hides a single ability icon slot. DisplayAbility reactivates the icon child and sets
 * its sprite name through the naming helper, HideAbility turns off only that child, and Hide and
 * Show toggle the whole slot object.
 */
using UnityEngine;

/// <summary>
/// Handler for a fake ability slot in second dialog page
/// </summary>
public class AbilitySpriteHandler : UIHandler
{
	public UIButton _Button;
	public UISprite _AbilitySprite;

	#region Public Functions
	public void DisplayAbility(string abilityID, int abilityNumber)
	{
		this._AbilitySprite.gameObject.SetActive(true);
		this._AbilitySprite.spriteName = NamingConventions.Assets.AbilityIcon(abilityNumber);
	}

	public void Hide()
	{
		this.gameObject.SetActive(false);
	}

	public void Show()
	{
		this.gameObject.SetActive(true);
	}

	public void HideAbility()
	{
		this._AbilitySprite.gameObject.SetActive(false);
	}
		
	#region InheritedFunction
	public void OnClick()
	{
	}

	public void OnPressAndHold()
	{
	}

	public void OnRelease()
	{
	}
	
	#endregion

	#endregion
}
