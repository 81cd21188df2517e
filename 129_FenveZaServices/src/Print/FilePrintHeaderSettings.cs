using System.Collections.Generic;
using FenveZa.Services.Devices.Parameters;

namespace FenveZa.Services.Print
{
    /// <summary>
    /// The project details and the parameter or macro file printed at the head of a report.
    /// </summary>
    public class FilePrintHeaderSettings : PrintHeaderSettings
    {
        public FilePrintHeaderSettings(IExtendedParameterFile parameterFile, Dictionary<string, string> projectProperties)
            : base(projectProperties)
        {
            ParameterFile = parameterFile;
        }

        public IExtendedParameterFile ParameterFile { get; }
    }
}
