/*
 * Lets a navigation button register a refresh callback and later remove it by passing the Action
 * again.
 */
using System;

namespace HeroUI.Presenter.Objects
{
    public interface INavigationPresenter
    {
        void RegisterRefresh(Action refresh);
        void UnregisterRefresh(Action refresh);
    }
}
