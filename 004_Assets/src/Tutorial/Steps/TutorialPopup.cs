using System;
using UnityEngine;

namespace Tutorial.Steps
{
	/// A tutorial popup with a picture, a title, a description and a confirm button that closes it.
	public class TutorialPopup : MonoBehaviour {
		public UISprite Picture;
		public UILabel Title;
		public UILabel Description;
		public UILabel ButtonText;

		private Action _onClosed;

		public void Show(string spriteName, string title, string description, string buttonText, Action onClosed) {
			Picture.spriteName = spriteName;
			Title.text = title;
			Description.text = description;
			ButtonText.text = buttonText;
			_onClosed = onClosed;
		}

		public void HandleOnConfirmClicked() {
			// Cleared before invoking, so a second confirm click, or one made from inside the
			// callback, fires nothing.
			Action onClosed = _onClosed;
			_onClosed = null;
			if(onClosed != null)
				onClosed();
		}
	}
}
