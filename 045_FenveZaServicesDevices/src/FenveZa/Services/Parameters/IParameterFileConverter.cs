namespace FenveZa.Services.Parameters
{
    using FenveZa.Devices;
    using FenveZa.Parameters;

    /// <summary>
    /// Interface to convert one type of drive parameter file into another
    /// </summary>
    public interface IParameterFileConverter
    {
        /// <summary>
        /// Gets the name of the parameter file type that the converter can turn into a drive parameter
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Loads and converts a file to an IDrive type of the correct product for parameter file.
        /// </summary>
        /// <param name="sourceFileName">File to convert</param>
        /// <param name="targetDrive">Target drive for conversion</param>
        ParameterFileStatus Convert(string sourceFileName, IDrive targetDrive);

        /// <summary>
        /// Converts a paremeter file to one for the specified target drive.
        /// </summary>
        /// <param name="sourceFile">File to convert</param>
        /// <param name="targetDrive">Target drive for conversion</param>
        /// <returns>A value indicting  the status of the conversion.</returns>
        ParameterFileStatus Convert(IParameterFile sourceFile, IDrive targetDrive);

        /// <summary>
        /// Gets the converted parameter file.
        /// </summary>
        IParameterFile ConvertedParameterFile { get; }
    }
}
