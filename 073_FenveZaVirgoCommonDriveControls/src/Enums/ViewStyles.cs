namespace FenveZa.Virgo.Common.DriveControls.Enums
{
    /// <summary>
    /// How a parameter listing lays out its rows; stored per listing context in the user settings
    /// (0, the default, is the normal list).
    /// </summary>
    public enum ViewStyles
    {
        NormalList,
        LargeList,
        SmallTiles,
        MediumTiles,
        LargeTiles,
    }
}
