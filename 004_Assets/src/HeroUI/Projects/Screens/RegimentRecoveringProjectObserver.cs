/*
 * Forwards timer and recovery notifications for one regiment to the projects screen. Every
 * remaining-time tick is passed on to the screen. Only a full recovery reports the regiment as
 * finished, and start and partial recovery are ignored.
 */
using UnityEngine;


using HeroUI.Presenter.Observers;
using HeroUI.Presenter.Objects;

namespace HeroUI.Projects.Screens
{
    public class RegimentRecoveringProjectObserver : IWaitingTimeObserver, IRegimentRecoveringObserver
    {
        private ProjectsScreen _screen;
        private HeroUI.Presenter.Objects.IRegimentPresenter _regiment;

        public RegimentRecoveringProjectObserver(HeroUI.Presenter.Objects.IRegimentPresenter regiment, ProjectsScreen screen)
        {
            _screen = screen;
            _regiment = regiment;
        }

        #region IWaitingTimeObserver implementation
        public void RemainingTimeChanged()
        {
            _screen.RemainingTimeChanged();
        }
        #endregion

        #region IRegimentRecoveringObserver implementation
        public void StartRecovery()
        {
            
        }

        public void PartialRecovery()
        {
            
        }

        /// <summary>
        /// Both references are checked because the screen is told which regiment finished, so
        /// nothing is reported without them.
        /// </summary>
        public void FullRecovery()
        {
            if (_screen != null && _regiment != null)
                _screen.RecoveryFinished(_regiment);
        }
        #endregion
    }
}
