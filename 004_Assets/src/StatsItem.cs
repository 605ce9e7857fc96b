/*
 * A stat row with icon, value and change labels; every setter also activates the row, so it
 * becomes visible as soon as any field is written.
 */
using UnityEngine;

public class StatsItem : MonoBehaviour {
	
	public UISprite _Icon;
	public UILabel _Description;
	public UILabel _Change;
	
	public void SetValueText(string value)
	{
		_Description.text = value;
		
		Show();
	}
	
	public void SetChangedValueText(string changedValue)
	{
		_Change.text = changedValue;
		
		Show();
	}
	
	public void SetIcon(string spriteName)
	{
		_Icon.spriteName = spriteName;
		
		Show();
	}
	
	public void Hide()
	{
		this.gameObject.SetActive(false);
	}
	
	public void Show()
	{
		this.gameObject.SetActive(true);
	}
}
