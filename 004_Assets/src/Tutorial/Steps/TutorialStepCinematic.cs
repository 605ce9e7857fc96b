/*
 * Tutorial step that, on Start, plays a cinematic and/or opens the unlock popup for a regiment,
 * each only when its id is non-empty. It then finishes through the instant criteria added in the
 * constructor.
 */
using System;

namespace Tutorial.Steps
{
	using Tutorial.Criterias;
	using HeroUI.Presenter.Objects;
	using HeroUI.Rewards;

	/// Plays a cinematic
	public class TutorialStepCinematic : ATutorialStep
	{
		protected string _cinematicId = null;
		protected string _regimentId = null;

		/// <param name="cinematicId">Cinematic id to play</param>
		/// <param name="regimentId">Regiment whose unlock popup is shown</param>
		public TutorialStepCinematic( string id, bool isSavePoint, string cinematicId, string regimentId )
			: base( id, isSavePoint )
		{
			_cinematicId = cinematicId;
			_regimentId = regimentId;

			// Always succeed
			InstantFinishCriteria criteria = new InstantFinishCriteria( false );
			AddCriteria( criteria );
		}

		public override bool Start()
		{
			bool startSuccess = base.Start();
			if( !startSuccess )
			{
				return false;
			}
			// Both ids are optional and independent, so either action, both of them, or neither
			// can run.
			if( !String.IsNullOrEmpty( _cinematicId ) )
			{
				GameFlowManager._CinematicController.Play( _cinematicId );
			}
			if( !String.IsNullOrEmpty( _regimentId ) )
			{
				Regiment regiment = GameFlowManager._RegimentsController.GetRegiment( _regimentId );
				RegimentTemplate template = GameFlowManager._RegimentsController.GetRegimentTemplate( regiment.templateId );
				RewardRegimentPresenter presenter = new RewardRegimentPresenter( regiment, template, -1, -1 );
				// The popup's close callback does nothing, so closing the popup has no effect on
				// the step.
				GameFlowManager._Instance._PopupFactory.ShowUnlockUnitPopup( presenter, () => {} );
			}
			return true;
		}

		public override void Finish()
		{
			base.Finish();
		}

		public override void Destroy()
		{
			base.Destroy();
		}
	}
}
