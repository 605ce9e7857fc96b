using HeroUI;
using UnityEngine;

// What a UIScrollTableView shows: how many cells, how long each is, and the cell at each index.
public abstract class AUITableViewCellSource : MonoBehaviour
{
    public abstract int GetNumCells();

    public abstract float GetHeightForCellAtIndex(int index);

    public abstract IUITableViewCell GetCellAtIndex(UIScrollTableView scrollView, int index);
}
