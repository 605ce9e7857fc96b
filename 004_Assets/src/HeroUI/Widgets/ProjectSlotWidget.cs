/*
 * Shows one running project in a slot. Load selects the container and sprite for the project's
 * type, sets the icon, hooks the tap handler and draws once. Each Refresh rewrites the remaining
 * time and, once the time has run out, asks the screen view to remove the project.
 */
using System;
using System.Collections.Generic;
using HeroUI.Projects.Screens;
using HeroUI.Projects.Views;
using UnityEngine;
using Alsanor.Services.ErrorAnalytics;

namespace HeroUI.Widgets
{
	public class ProjectWidget : HeroUIWidget 
	{
		public UILabel RemainingTimeLabel;
		public GameObject Effect;

		public GameObject[] Containers;
		public UISprite[] Sprites;

		public UITweener FadeOutTween;
		public UITweener ScaleOutTween;

		private Dictionary <string, int> _projectTypeToContainerIndex;
		private RunningProject _project;
		private ProjectsScreenView _view;
		private Int32 _amountOfTimesRefreshWasCalledAfterProjectAlreadyFinished = 0;

	    public ProjectWidget()
	    {
            // Indexes into both Containers and Sprites, which must share this order. A type
            // missing here makes Load throw KeyNotFoundException.
            _projectTypeToContainerIndex = new Dictionary<string, int>();
            _projectTypeToContainerIndex.Add("Upgrade", 0);
            _projectTypeToContainerIndex.Add("Forge", 1);
            _projectTypeToContainerIndex.Add("Recovery", 2);
            _projectTypeToContainerIndex.Add("Province", 3);
            _projectTypeToContainerIndex.Add("Expedition", 4);
            _projectTypeToContainerIndex.Add("Subscription", 5);
        }

	    public void Refresh()
		{
			int time = TimeLeft ();
            
            // Durations over one day (86400 seconds) use the second time formatter.
            if (time > (int)TimeSpan.FromDays(1).TotalSeconds)
            {
                RemainingTimeLabel.text = StringUtils.TransformSecondsIntoTimeString2(time);
            }
            else
            {
                RemainingTimeLabel.text = StringUtils.TransformSecondsIntoTimeString(time);
            }
			
			// Removal happens on the second Refresh with no time left: the first call raises the
			// counter from 0 to 1, the second sees 1, removes the project, logs and raises it to
			// 2, and later calls only keep counting.
			if (time <= 0) {
				if (_amountOfTimesRefreshWasCalledAfterProjectAlreadyFinished == 1) {
					if (_view != null) {
						_view.RemoveProject (_project);
					}
					Log.Warning ("RecoveryProjectViewNotDestroyed", "Recovery project view not destroyed after recovery completed");
				}
				
				_amountOfTimesRefreshWasCalledAfterProjectAlreadyFinished++;
			}
			
			if (Effect!=null && _project!=null) 
			{
				Effect.SetActive (_project.ShowEffect);
			}

		}

		/// <summary>
		/// Requires Load first, since it dereferences _project.
		/// </summary>
		public Int32 TimeLeft ()
		{
            return _project.Waiting.RemainingSeconds(HeroTime.UtcNowUnixFractionalSeconds);
        }

		public void Load (RunningProject project, ProjectsScreenView view)
		{
			_project = project;
			_view = view;

			int containerIndex = _projectTypeToContainerIndex [project.Type];

			GameObject container = Containers [containerIndex];
			UISprite sprite = Sprites[_projectTypeToContainerIndex[project.Type]];

            container.SetActive (true);
			sprite.spriteName = project.Icon;
			Refresh ();

			// Requires a UIButton on the same GameObject.
			UIButton button = this.gameObject.GetComponent<UIButton> ();
			EventDelegate.Add (button.onClick, project.OnTap);

		}
	}
}
