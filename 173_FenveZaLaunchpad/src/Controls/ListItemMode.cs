namespace FenveZa.Launchpad.Controls
{
    /// <summary>
    /// How a ListItem is drawn: Category is a heading row with a highlight strip on its left edge,
    /// Item is a clickable application row that reacts to hover and selection.
    /// </summary>
    public enum ListItemMode
    {
        Category,
        Item
    }
}
