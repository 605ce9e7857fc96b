/*
 * Creates tutorial arrows with a fixed rotation about the z axis.
 */
using UnityEngine;

namespace Tutorial.Views {
	public class TutorialArrowHolder {

		private GameObject _arrow;
		private int _rotation;

		public TutorialArrowHolder(int rotation = 0) {
			_rotation = rotation;
		}

		/// <summary>
		/// Each call instantiates a new arrow and replaces the stored reference. The arrow survives
		/// scene loads, so the caller owns its destruction.
		/// </summary>
		public GameObject GetArrow() {
			_arrow = GameLoader.InstantiateResource(LoadingConstants.TUTORIALARROW) as GameObject;
			_arrow.transform.eulerAngles = new Vector3(0.0f, 0.0f, _rotation);
			GameObject.DontDestroyOnLoad(_arrow);
			return _arrow;
		}
	}
}
