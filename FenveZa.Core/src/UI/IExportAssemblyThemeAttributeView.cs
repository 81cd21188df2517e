namespace FenveZa.Core.UI
{
    /// <summary>
    /// Metadata of an assembly's ResourceDictionary exported under the "AssemblyTheme" contract,
    /// merged on top of the theme it names.
    /// </summary>
    public interface IExportAssemblyThemeAttributeView
    {
        string AssociatedThemeName { get; }
    }
}
