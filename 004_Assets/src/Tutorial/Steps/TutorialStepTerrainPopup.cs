/*
 * Tutorial step that shows a terrain tip popup for a given TutorialType. The popup is built and
 * filled in the constructor but left inactive; Start only activates it, and closing the popup
 * calls Finish. The sprite name and all localization keys are derived from the type's name, and
 * Destroy removes the popup object.
 */
using UnityEngine;

namespace Tutorial.Steps
{
	using Configuration;
	using Tutorial.Criterias;
	
	/// A popup with a tip about the various terrain.
	public class TutorialStepTerrainPopup : ATutorialStep
	{
		/// <param name="stepId">id</param>
		/// <param name="isSavePoint">isSavePoint</param>
		/// <param name="tutorialType">type of tutorial</param>
		public TutorialStepTerrainPopup( string stepId, bool isSavePoint, TutorialType tutorialType )
			: base( stepId, isSavePoint )
		{
			// Because the popup is built here, the object exists from construction onward even if
			// the step never starts; Destroy is what removes it.
			Init( tutorialType );
		}

		public override void Destroy()
		{
			Cleanup();
			base.Destroy();
		}

		public override bool Start ()
		{
			// Set game object active
			if( this.tutorialPopupGameObject != null )
			{
				this.tutorialPopupGameObject.SetActive( true );
			}

			bool ok = base.Start ();

			return ok;
		}

		private GameObject tutorialPopupGameObject = null;

		private void Init( TutorialType tutorialType  )
		{
			this.tutorialPopupGameObject = UiUtils.DuplicateIntoUIRoot(ResourcesManager.Instance.Load(LoadingConstants.TUTORIAL_POPUP) as GameObject );
			TutorialPopup popup = this.tutorialPopupGameObject.GetComponent<TutorialPopup>();


			string spriteName = SpriteName(tutorialType);
			// The button text comes from the PopupTitle key, while the popup's title comes from
			// the separate PopupTutorial_..._Title key.
			string buttonText = LocalizationManager.GetLocalizedString(PopupTitleWaltKey(tutorialType));

			popup.Show(spriteName, 
				       LocalizationManager.GetLocalizedString(TitleWaltKey(tutorialType)),
				       LocalizationManager.GetLocalizedString(DescriptionWaltKey(tutorialType)),
			           buttonText,
				       HandleOnPopupClosed );

			this.tutorialPopupGameObject.SetActive(false);
		}

		private void HandleOnPopupClosed()
		{
			this.Finish();
		}

		private void Cleanup()
		{
			if( this.tutorialPopupGameObject != null )
			{
				GameObject.Destroy( this.tutorialPopupGameObject );
				this.tutorialPopupGameObject = null;
			}
		}

		/// <summary>
		/// For the type named Forest this gives TerrainTip_Forest; the key methods below follow the
		/// same pattern, e.g. TerrainTutorial_Forest_Description.
		/// </summary>
		private string SpriteName(TutorialType tutorialType)
		{
			return string.Format("TerrainTip_{0}", tutorialType.ToString());
		}

		private string DescriptionWaltKey(TutorialType tutorialType)
		{
			return string.Format("TerrainTutorial_{0}_Description", tutorialType.ToString());
		}

		private string PopupTitleWaltKey(TutorialType tutorialType)
		{
			return string.Format("TerrainTutorial_{0}_PopupTitle", tutorialType.ToString());
		}

		private string TitleWaltKey(TutorialType tutorialType)
		{
			return string.Format("PopupTutorial_{0}_Title", tutorialType.ToString());
		}

	}
}
