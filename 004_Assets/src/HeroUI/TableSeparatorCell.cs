/*
 * Table cell that acts as a titled section divider; ShowTitle writes the given text into the
 * TitleLabel assigned to this cell.
 */
namespace HeroUI
{
    public class TableSeparatorCell : UIWidget<TableSeparatorCell>, IUITableViewCell
    {
        public static readonly string ClassReuseIdentifier = "TableSeparatorCell";
        public string ReuseIdentifier { get { return ClassReuseIdentifier; } }
        public global::UIWidget Widget { get { return gameObject.GetComponent<global::UIWidget>(); } }
        public UILabel TitleLabel;

        public void ShowTitle(string title)
        {
            TitleLabel.text = title;
        }
    }
}
