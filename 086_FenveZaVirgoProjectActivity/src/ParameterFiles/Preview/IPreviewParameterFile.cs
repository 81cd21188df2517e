namespace FenveZa.Virgo.ProjectActivity.ParameterFiles.Preview
{
    /// <summary>
    /// Describes a parameter file.
    /// </summary>
    public interface IPreviewParameterFile
    {
        /// <summary>
        /// Gets the drive described by the parameter file.
        /// </summary>
        IPreviewDrive Drive { get; }
    }
}
