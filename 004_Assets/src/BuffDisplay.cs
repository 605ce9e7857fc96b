/*
 * Turns one icon object on or off for each buff type, and lays out both tables holding the icons
 * again after each change. The forest, village, fire and tower icons must be assigned; the other
 * icons are skipped when they are not set.
 */
using System;
using BattleExtension;

public class BuffDisplay : UnityEngine.MonoBehaviour
{
	public UITable UpperBuffTable;
	public UITable LowerBuffTable;

	public UnityEngine.GameObject ForestIcon;
	public UnityEngine.GameObject VillageIcon;
	public UnityEngine.GameObject FireIcon;
	public UnityEngine.GameObject TowerIcon;
	public UnityEngine.GameObject CrippledIcon;
	public UnityEngine.GameObject ProtectedFlanksIcon;
	public UnityEngine.GameObject LockIcon;
	public UnityEngine.GameObject MagicalAura;
	public UnityEngine.GameObject BloodFrenzy;

	public void ShowBuff(BuffTypes buffType, bool doShow)
	{
		SetBuffVisibility(buffType, doShow);
		// Both tables are repositioned because the icon may sit in either of them.
		UpperBuffTable.Reposition();
		LowerBuffTable.Reposition();
	}

	public void HideAll()
	{
		// Casts each index from 0 up to the number of names. This relies on BuffTypes values
		// running 0, 1, 2 in step with the names. Values with no case fall through the switch and
		// are left untouched.
		for (int i = 0; i < Enum.GetNames(typeof (BuffTypes)).Length; i++)
		{
			SetBuffVisibility((BuffTypes)i, false);
		}

		// The tables are repositioned once, after all icons are hidden, not once per icon.
		UpperBuffTable.Reposition();
		LowerBuffTable.Reposition();
	}

	private void SetBuffVisibility(BuffTypes buffType, bool doShow)
	{
		switch (buffType)
		{
			case BuffTypes.Forest:
				ForestIcon.SetActive(doShow);
				break;
			case BuffTypes.Village:
				VillageIcon.SetActive(doShow);
				break;
			case BuffTypes.Fire:
				FireIcon.SetActive(doShow);
				break;
			case BuffTypes.Tower:
				TowerIcon.SetActive(doShow);
				break;
			case BuffTypes.Crippled:
				if (CrippledIcon != null)
				{
					CrippledIcon.SetActive(doShow);
				}
				break;
			case BuffTypes.ProtectedFlanks:
				if (ProtectedFlanksIcon != null)
				{
					ProtectedFlanksIcon.SetActive(doShow);
				}
				break;
			case BuffTypes.Lock:
				if (LockIcon != null)
				{
					LockIcon.SetActive(doShow);
				}
				break;
			case BuffTypes.MagicalAura:
				if (MagicalAura != null)
				{
					MagicalAura.SetActive(doShow);
				}
				break;
			case BuffTypes.BloodFrenzy:
				if (BloodFrenzy != null)
				{
					BloodFrenzy.SetActive(doShow);
				}
				break;
		}
	}

}
