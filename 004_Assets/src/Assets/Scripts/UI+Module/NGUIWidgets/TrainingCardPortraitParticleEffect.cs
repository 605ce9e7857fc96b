using UnityEngine;

namespace HeroUI.Widgets
{
	// The particle effect on a training card portrait, shown when its upgrade is finished or applied.
	public class TrainingCardPortraitParticleEffect : MonoBehaviour
	{
		public GameObject Effect;

		public void ShowEffect()
		{
			Effect.SetActive(false);
			Effect.SetActive(true);
		}
	}
}
