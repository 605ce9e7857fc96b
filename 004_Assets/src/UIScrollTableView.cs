/*
 * Reload parks the current cells, then asks dataSource for a count and for each cell; the source
 * may reuse parked cells through DequeueCellWithReuseIdentifier. Layout and StartOf both sum the
 * source's heights cell by cell. Cell positions and scroll targets therefore agree only while
 * those heights stay unchanged between calls.
 */
using System.Collections.Generic;
using HeroUI;
using UnityEngine;

// A scroll view that lays out, one after another, the cells its source gives; cells taken off are kept by their
// reuse identifier for the source to dequeue.
public class UIScrollTableView : UIScrollView
{
    public AUITableViewCellSource dataSource;

    private readonly List<IUITableViewCell> _cells = new List<IUITableViewCell>();
    private readonly Dictionary<string, Stack<IUITableViewCell>> _reusable = new Dictionary<string, Stack<IUITableViewCell>>();

    public void Reload(bool keepPosition)
    {
        // Clearing first lets the source dequeue the old cells while it builds the new ones.
        Clear();
        var count = dataSource.GetNumCells();
        for (var i = 0; i < count; i++)
        {
            var cell = dataSource.GetCellAtIndex(this, i);
            var cellTransform = cell.Widget.transform;
            // False keeps the cell's local transform values rather than its world ones.
            cellTransform.SetParent(transform, false);
            cellTransform.localScale = Vector3.one;
            cell.Widget.gameObject.SetActive(true);
            _cells.Add(cell);
        }
        // Runs after every cell is added, since it places them by index.
        Layout();
        if (!keepPosition)
        {
            ResetPosition();
        }
        RestrictWithinBounds(true);
    }

    public void Clear()
    {
        foreach (var cell in _cells)
        {
            Stack<IUITableViewCell> stack;
            if (!_reusable.TryGetValue(cell.ReuseIdentifier, out stack))
            {
                stack = new Stack<IUITableViewCell>();
                _reusable[cell.ReuseIdentifier] = stack;
            }
            cell.Widget.gameObject.SetActive(false);
            stack.Push(cell);
        }
        _cells.Clear();
    }

    public IUITableViewCell DequeueCellWithReuseIdentifier(string reuseIdentifier)
    {
        Stack<IUITableViewCell> stack;
        if (_reusable.TryGetValue(reuseIdentifier, out stack) && stack.Count > 0)
        {
            // The last parked cell comes out first. Null when none is parked, so the source must
            // then make a new cell.
            return stack.Pop();
        }
        return null;
    }

    public IUITableViewCell GetCellAtIndex(int index)
    {
        return index >= 0 && index < _cells.Count ? _cells[index] : null;
    }

    public void ScrollToTop(bool animated)
    {
        ScrollToIndex(0, animated);
    }

    // Brings the cell's leading edge to the clip region's leading edge, within the content's bounds.
    public void ScrollToIndex(int index, bool animated)
    {
        if (index < 0 || index >= _cells.Count)
        {
            return;
        }
        // finalClipRegion holds the centre in x,y and the size in z,w, so these terms are the
        // clip's top and left edges.
        Vector4 clip = panel.finalClipRegion;
        float start = StartOf(index);
        // Vertical example: clip centre y 0, height 400, cell start 250 gives relative y = 200 +
        // 250 = 450, so a cell at -250 in unmoved content lands at +200, the top edge.
        Vector3 relative = canMoveVertically
            ? new Vector3(0f, (clip.y + 0.5f * clip.w) + start, 0f)
            : new Vector3((clip.x - 0.5f * clip.z) - start, 0f, 0f);
        if (animated)
        {
            // The spring target is absolute (current position plus offset); 13 is the spring
            // strength.
            SpringPanel.Begin(gameObject, transform.localPosition + relative, 13f);
        }
        else
        {
            MoveRelative(relative);
            RestrictWithinBounds(true);
        }
    }

    // The source tells the cell's new size; the cells after it move to make room.
    public void AnimateCellSizeChanged(int index, float size, float duration)
    {
        // Positions come from dataSource heights, so the source must already report the new size.
        Layout();
    }

    private float StartOf(int index)
    {
        // Sum of the heights of the cells before index. Heights 100, 80, 120 give StartOf(2) =
        // 180, and StartOf(0) = 0.
        float start = 0f;
        for (var i = 0; i < index; i++)
        {
            start += dataSource.GetHeightForCellAtIndex(i);
        }
        return start;
    }

    private void Layout()
    {
        float start = 0f;
        for (var i = 0; i < _cells.Count; i++)
        {
            // Vertical lists grow downward (negative y), horizontal ones to the right; cell i sits
            // at StartOf(i).
            _cells[i].Widget.transform.localPosition = canMoveVertically ? new Vector3(0f, -start, 0f) : new Vector3(start, 0f, 0f);
            start += dataSource.GetHeightForCellAtIndex(i);
        }
    }
}
