/*
 * Tutorial step that shows a high ground or forest tip on a UI indicator that follows a named
 * scene object. Start finds the object by name, instantiates the indicator, and makes it follow
 * the object's transform. It then activates and localizes the sub-panel chosen by the type; Finish
 * and Destroy remove the indicator.
 */
using UnityEngine;

namespace Tutorial.Steps
{
	using Configuration;
	using Tutorial.Criterias;

	/// <summary>
	/// Shows a terrain tip indicator that follows the named object
	/// </summary>
	public class TutorialStepTileIndicator : ATutorialStep
	{
		private TileIndicatorType _type = TileIndicatorType.Highground;
		private GameObject _gameObject;
		private string _attachableName = string.Empty;

		public TutorialStepTileIndicator( string id, bool isSavePoint, string attachableName, TileIndicatorType type )
			: base( id, isSavePoint )
		{
			_type = type;
			_attachableName = attachableName;
		}

		public override bool Start()
		{
			var gameObject = GameObject.Find( _attachableName );
			// If no object has that name, nothing is shown, yet Start still returns true and the
			// step goes on.
			if( gameObject != null )
			{
				_gameObject = UiUtils.DuplicateIntoUIRoot( ResourcesManager.Instance.Load( LoadingConstants.TUTORIAL_TILE_INDICATOR ) as GameObject );
				TutorialTileIndicatorHandler tileIndicator = _gameObject.GetComponent<TutorialTileIndicatorHandler>();
				tileIndicator.Follower.Init( gameObject.transform, Vector3.zero, Vec2.zero );
				tileIndicator.Follower.StartFollowing();
				TutorialTileIndicatorTypeHandler tippTypeHandler = null;
				string typeString = string.Empty;
				// Any other type leaves the handler null, so the indicator follows the object but
				// no tip panel is turned on.
				switch( _type )
				{
					case TileIndicatorType.Highground:
						tippTypeHandler = tileIndicator.Highground;
							typeString = "Highground";
						break;
					case TileIndicatorType.Forest:
						tippTypeHandler = tileIndicator.Forest;
							typeString = "Forest";
						break;
				}
				if( tippTypeHandler != null )
				{
					tippTypeHandler.gameObject.SetActive( true );
					// For Forest the keys become Tutorial_Terrain_Forest_Title and
					// Tutorial_Terrain_Forest_Description.
					tippTypeHandler.Title.text = LocalizationManager.GetLocalizedString("Tutorial_Terrain_" + typeString + "_Title");
					tippTypeHandler.Description.text = LocalizationManager.GetLocalizedString("Tutorial_Terrain_" + typeString + "_Description");
				}
			}
			return true;
		}

		public override void Finish()
		{
			if( _gameObject != null )
			{
				GameObject.Destroy( _gameObject );
			}
			base.Finish();
		}

		public override void Destroy()
		{
			if( _gameObject != null )
			{
				GameObject.Destroy( _gameObject );
			}
			base.Destroy();
		}
	}
}
