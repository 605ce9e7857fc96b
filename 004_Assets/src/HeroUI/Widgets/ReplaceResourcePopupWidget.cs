/*
 * Declares a PopupWidget subtype with no members of its own.
 */
using UnityEngine;
using HeroUI.Presenter.Objects;
using HeroLinq;

namespace HeroUI.Widgets
{
    public class ReplaceResourcePopupWidget : PopupWidget
    {
    }
}
