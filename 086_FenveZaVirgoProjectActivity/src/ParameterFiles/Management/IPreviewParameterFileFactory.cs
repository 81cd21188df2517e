namespace FenveZa.Virgo.ProjectActivity.ParameterFiles.Management
{
    using System.IO;

    using FenveZa.Virgo.ProjectActivity.ParameterFiles.Preview;

    /// <summary>
    /// Creates preview parameter files.
    /// </summary>
    public interface IPreviewParameterFileFactory
    {
        /// <summary>
        /// Creates a preview parameter file.
        /// </summary>
        /// <param name="parameterFileInfo">Information associated with a parameter file.</param>
        /// <returns>A preview parameter file.</returns>
        IPreviewParameterFile CreatePreviewParameterFile(FileInfo parameterFileInfo);
    }
}
