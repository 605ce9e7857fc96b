/*
 * Puts one ability widget under each inspector-assigned slot transform and reports clicks on them
 * as a slot index plus a world position. Init must run first, because it builds the widget array
 * that every other method indexes. Each widget reports its clicks back to this object as its
 * observer. The show, lock and highlight calls address widgets by slot index and ignore indexes
 * beyond the array.
 */
using System;
using HeroUI.Presenter.Objects;
using HeroUI.Widgets;
using UnityEngine;

namespace HeroUI.Screens.Barracks
{
  public class RegimentAbilitiesScreenView : MonoBehaviour, IWidgetClickObserver<AbilityWidget>
  {
    public Transform[] Slots;
    AbilityWidget[] _abilities;

    /// <summary>
    /// Receives the clicked widget's slot index and its world position.
    /// </summary>
    [NonSerialized]
    public Action<int, Vector3> OnAbilityClicked;

    /// <summary>
    /// Widgets come from the default ability prefab unless a prefab path is given, in which case
    /// that path is used for every slot.
    /// </summary>
    public void Init(IUnityResourceInstantiator uiFactory, string abilityWidgetPrefab = null)
    {
      _abilities = new AbilityWidget[Slots.Length];

      for (int i = 0; i < _abilities.Length; i++)
      {
        _abilities[i] = CreateAbilityWidget(uiFactory, Slots[i], abilityWidgetPrefab);
      }
    }


    AbilityWidget CreateAbilityWidget(IUnityResourceInstantiator uiFactory, Transform parent, string prefab = null)
    {
      AbilityWidget widget = null;
      if (prefab == null)
      {
        widget = uiFactory.GetInstance<AbilityWidget>();
      }
      else
      {
        widget = uiFactory.CreateInstanceFromPath<AbilityWidget>(prefab);
      }

      widget.transform.SetParent(parent);
      widget.transform.localPosition = Vector3.zero;
      // Local scale is reset as well as position, so the widget keeps its own size whatever the
      // slot's scale.
      widget.transform.localScale = Vector3.one;

      // disable the UISprite in the parent - use this for placing the widget and then disable it
      // while still keeping the placement.
      UISprite sprite = parent.GetComponent<UISprite>();
      if (sprite != null)
      {
        sprite.enabled = false;
      }

      widget.RegisterClickObserver(this);

      return widget;
    }

    /// <summary>
    /// The index is the widget's position in the array, the same as its slot index; it is -1 for a
    /// widget that is not in the array.
    /// </summary>
    public void HandleOnClicked(AbilityWidget widget)
    {
      int index = Array.IndexOf(_abilities, widget);
      if (OnAbilityClicked != null)
      {
        OnAbilityClicked(index, widget.transform.position);
      }
    }

    public void SetLocked(int index, bool locked)
    {
      if (_abilities.Length > index && _abilities[index] != null)
      {
        if (locked)
        {
          _abilities[index].ShowLocked(true);
        }
        else
        {
          _abilities[index].ShowLocked(false);
        }
      }
    }

    public void SetHighlight(int index, bool b)
    {
      if (_abilities.Length > index && _abilities[index] != null)
      {
        _abilities[index].ShowHighlight(b);
      }
    }

    /// <summary>
    /// When locked is false, the lock state is left as it was; call SetLocked to clear it.
    /// </summary>
    public void ShowAbility(int index, string icon, string title, bool locked)
    {
      if (_abilities.Length > index && _abilities[index] != null)
      {
        _abilities[index].ShowAbility(icon, title);

        if (locked)
        {
          _abilities[index].ShowLocked(true);
        }
      }
      else
      {
        DebugLog.Warning(
          "Trying to show an unspecified ability slot. Assign a ability slot widget. Slot: {0}", index);
      }
    }

    /// <summary>
    /// Example with four slots and firstIndex 2: slots 0 and 1 get the generic locked look, and
    /// slots 2 and 3 are hidden. If firstIndex is larger than the slot count, only existing slots
    /// are touched.
    /// </summary>
    public void HideEmptyAbilities(int firstIndex)
    {
      for (int i = 0; i < firstIndex; i++)
      {
        if (i < _abilities.Length && _abilities[i] != null)
        {
          _abilities[i].ShowGenericLocked();
        }
      }

      for (int i = firstIndex; i < _abilities.Length; i++)
      {    
        if (_abilities[i] != null)
        {
          _abilities[i].Hide();
        }
      }
    }
  }
}
