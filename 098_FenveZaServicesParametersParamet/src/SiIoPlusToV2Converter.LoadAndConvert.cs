using FenveZa.Devices;
using FenveZa.Parameters;

namespace FenveZa.Services.Parameters.ParameterFileConverters
{
    public partial class SiIoPlusToV2Converter
    {
        /// <summary>
        /// Loads the parameter file at <paramref name="sourceFileName"/> and converts it for the target drive.
        /// </summary>
        public ParameterFileStatus Convert(string sourceFileName, IDrive targetDrive)
        {
            var sourceFile = new ParameterFile();
            ParameterFileStatus status = sourceFile.Load(sourceFileName);
            return status != ParameterFileStatus.Ok ? status : Convert(sourceFile, targetDrive);
        }
    }
}
