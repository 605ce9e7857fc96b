/*
 * Plain data holder for a running project entry: icon and type strings, a waiting-time presenter,
 * a tap callback and an effect flag.
 */
using System;
using Hero.Controllers;
using HeroUI.Presenter;
using HeroUI.Presenter.Observers;
using HeroUI.Presenter.Objects;
using UnityEngine;
using HeroUI.Widgets;
using Hero.Tracking;
using HeroUI.Rewards;

namespace HeroUI.Projects.Screens
{
    public class RunningProject
    {
        public string Icon;
        public string Type;
        public HeroUI.Presenter.Objects.IWaitingTimePresenter Waiting;
        public EventDelegate.Callback OnTap;
        public bool ShowEffect;
    }
}
