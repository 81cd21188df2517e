namespace FenveZa.Launchpad.Controls
{
    /// <summary>
    /// Glyph shown by a MetroImageButton: Custom uses the Image property, the others load their
    /// title-bar glyph from the resources.
    /// </summary>
    public enum MetroImageButtonStyle
    {
        Custom,
        Minimize,
        Maximize,
        Close
    }
}
