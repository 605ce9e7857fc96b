/*
 * A concrete stat widget that adds nothing to ARegimentStatWidget, so it can be attached as a
 * component.
 */
using HeroUI.Presenter.Objects;
using UnityEngine;

namespace HeroUI.Screens.Barracks
{
    public class RegimentStatWidget : ARegimentStatWidget
    {

    }
}
