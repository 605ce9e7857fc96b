using UnityEngine;

// The sounds of a unit's model: the one it makes when selected.
public class UnitSounds : MonoBehaviour
{
	public AudioSource SelectedSound;

	public void UnitSelectedSnd()
	{
		// A model without a selected sound stays silent.
		if (SelectedSound != null)
		{
			SelectedSound.Play();
		}
	}
}
