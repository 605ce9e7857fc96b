/*
 * Acts as one table row holding a fixed number of T widgets laid out by a grid. Its reuse
 * identifier is the full type name of T, so any two cells built for the same widget type share one
 * identifier.
 */
using HeroUI.Widgets;
using UnityEngine;

namespace HeroUI
{
    public class GenericUiTableViewCell<T> : HeroUIWidget, IUITableViewCell
        where T : HeroUIWidget
    {
        public UIGrid _Grid;
        private T[] _widgets = new T[0];

        public string ReuseIdentifier
        {
            get { return CalculateReuseIdentifier(); }
        }

        public UIWidget Widget
        {
            get { return GetComponent<UIWidget>(); }
        }

        public T[] _Widgets
        {
            get { return _widgets; }
        }

        public void Init(IUnityResourceInstantiator instantiator, int cellWidth, int cellHeight, int columnLimit)
        {
            _widgets = new T[columnLimit];
            for (int i = 0; i < columnLimit; i++)
            {
                _widgets[i] = instantiator.GetInstance<T>(gameObject.transform, Vector3.zero);
            }
            _Grid.cellWidth = cellWidth;
            _Grid.cellHeight = cellHeight;
            // Setting the grid's per-line limit to the column count keeps every created widget on
            // a single line.
            _Grid.maxPerLine = columnLimit;
            _Grid.Reposition();
        }

        public static string CalculateReuseIdentifier()
        {
            return typeof(T).FullName;
        }
    }
}
