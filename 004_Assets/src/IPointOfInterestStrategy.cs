using System;
using HeroUI.Widgets;
using UnityEngine;

/// <summary>
/// What a point of interest on the world map shows and does when tapped (battle, boss, harbour, merchant, brigand island, ...).
/// </summary>
public interface IPointOfInterestStrategy : IDisposable
{
    string IndicatorPath();

    bool ShouldShowNameplate();

    void OnCreateNamePlateIndicatorWidget(NamePlateIndicatorWidget indicator);

    void OnTap();

    /// <summary>
    /// Receives the created indicator and returns the object to use, possibly another.
    /// </summary>
    GameObject ProcessIndicator(GameObject indicatorGo);
}
