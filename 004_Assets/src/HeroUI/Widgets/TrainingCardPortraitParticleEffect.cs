using UnityEngine;

namespace HeroUI.Widgets
{
	// The burst of particles on a training card's portrait when its upgrade finishes.
	public class TrainingCardPortraitParticleEffect : MonoBehaviour
	{
		public ParticleSystem Effect;

		/// <summary>
		/// The object is activated first, since an inactive particle system does not render.
		/// </summary>
		public void ShowEffect()
		{
			Effect.gameObject.SetActive(true);
			Effect.Play();
		}
	}
}
