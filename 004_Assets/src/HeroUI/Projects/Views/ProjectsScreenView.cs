/*
 * Keeps a scrolling grid with one widget per running project, kept in step with a dictionary from
 * project to widget. Init must run first: it stores the factory that AddProject uses to create
 * widgets and installs CompareTimeLeft as the grid's sort. AddProject and RemoveProject change the
 * dictionary and the grid children, then call RefreshContent. RefreshContent repositions the grid,
 * re-fits the scroll view and, one second later, resizes the collider to the grid's bounds.
 */
using System;
using System.Collections.Generic;
using HeroUI.Projects.Screens;
using HeroUI.Widgets;
using UnityEngine;

namespace HeroUI.Projects.Views {
  public class ProjectsScreenView : MonoBehaviour, IDisposable {
    public UIGrid ProjectsGrid;
    public UIScrollView ProjectsScroll;
    public BoxCollider ProjectsCollider;
    public UITweener FadeInTween;
    public AudioClip ForgeCompleteSound;
    public AudioClip UpgradeFinishedSound;

    /// <summary>
    /// Keyed by project. AddProject uses Dictionary.Add, so adding the same project twice throws.
    /// </summary>
    Dictionary<RunningProject, ProjectWidget> _projects;

    IUnityResourceInstantiator _uiFactory;

    public ProjectsScreenView() {
      _projects = new Dictionary<RunningProject, ProjectWidget>();
    }

    public void Init(IUnityResourceInstantiator uiFactory) {
      _uiFactory = uiFactory;
      // Each Reposition now orders the widgets with CompareTimeLeft.
      ProjectsGrid.onCustomSort = CompareTimeLeft;
    }

    public void AddProject(RunningProject project) {
      if (project == null || _projects == null) {
        return;
      }

      var widget = _uiFactory.GetInstance<ProjectWidget>(ProjectsGrid.transform);
      widget.Load(project, this);
      _projects.Add(project, widget);
      RefreshContent();
    }

    /// <summary>
    /// Sorts ascending by time left, so with timeA=30 and timeB=90, Max is 90, not timeA, and the
    /// result is -1, putting A first. Every sorted child must carry a ProjectWidget.
    /// </summary>
    public int CompareTimeLeft(Transform a, Transform b) {
      var projectA = a.gameObject.GetComponent<ProjectWidget>();
      var projectB = b.gameObject.GetComponent<ProjectWidget>();
      var timeA = projectA.TimeLeft();
      var timeB = projectB.TimeLeft();

      if (timeA == timeB) {
        return 0;
      } else {
        return Math.Max(timeA, timeB) == timeA ? 1 : -1;
      }
    }

    /// <summary>
    /// Measures only after a one-second wait, so the collider uses the bounds at that later moment.
    /// The bounds are relative to the grid, so the grid's local y is added to the centre's y.
    /// </summary>
    System.Collections.IEnumerator updateScrollColliderAfterAnimationEnds() {
      yield return new WaitForSeconds(1);

      Bounds boundsGrid = NGUIMath.CalculateRelativeWidgetBounds(ProjectsGrid.transform);
      ProjectsCollider.size = boundsGrid.size;
      ProjectsCollider.center = new Vector3(boundsGrid.center.x, ProjectsGrid.transform.localPosition.y + boundsGrid.center.y, boundsGrid.center.z);
    }

    public void RefreshContent() {
      if (ProjectsGrid != null && ProjectsScroll != null) {
        ProjectsGrid.Reposition();
        ProjectsScroll.InvalidateBounds();
        ProjectsScroll.RestrictWithinBounds(true);

        // Every call starts its own coroutine, so several quick changes queue several resizes,
        // each taking the bounds at its own time.
        StartCoroutine(updateScrollColliderAfterAnimationEnds());
      }
    }

    /// <summary>
    /// An unknown or null project returns before RefreshContent. For a known one, the widget leaves
    /// the grid before it is disposed.
    /// </summary>
    public void RemoveProject(RunningProject project) {
      if (project == null || !_projects.ContainsKey(project)) {
        return;
      }

      var widget = _projects[project];
      if (widget != null) {
        if (widget.gameObject != null && ProjectsGrid != null) {
          ProjectsGrid.RemoveChild(widget.gameObject.transform);
        }

        widget.Dispose();
      }

      if (project != null) {
        _projects.Remove(project);
      }

      RefreshContent();
    }

    public void RefreshProjects() {
      if (_projects == null) {
        return;
      }

      // Loops over a copy of the values, so a Refresh that changes the dictionary does not break
      // the enumeration.
      foreach (var pw in new List<ProjectWidget>(_projects.Values)) {
        pw.Refresh();
      }
    }

    /// <summary>
    /// Only empties the dictionary; the widgets stay in the grid and are not disposed.
    /// </summary>
    public void Dispose() {
      if (_projects != null) {
        _projects.Clear();
      }
    }
  }

}
