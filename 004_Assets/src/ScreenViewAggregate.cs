/*
 * Screen view shown and hidden by simply activating or deactivating its GameObject.
 */
using UnityEngine;

public class ScreenViewAggregate : BaseScreenView 
{
	public ScreenViewAggregate()
	{
	}
	
	protected override void OnShow()
	{
		gameObject.SetActive(true);
	}
	
	protected override void OnHide()
	{
		gameObject.SetActive(false);
	}
}
