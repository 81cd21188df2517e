namespace FenveZa.Virgo.UI.Views.ParameterFileEditor.ViewModels
{
    /// <summary>
    /// View arguments of the parameter file editor.
    /// </summary>
    public static class ParFileHelper
    {
        /// <summary>
        /// The argument that names the file to edit: an IFileObject or a path (the file store and
        /// macro file commands pass the path under "File").
        /// </summary>
        public const string FileArgument = "File";
    }
}
