/*
 * Contract for reusable table cells: a reuse key plus their widget.
 */
using UnityEngine;


namespace HeroUI 
{
    public interface IUITableViewCell
    {
        string ReuseIdentifier { get; }
        global::UIWidget Widget { get; }
    }
}
