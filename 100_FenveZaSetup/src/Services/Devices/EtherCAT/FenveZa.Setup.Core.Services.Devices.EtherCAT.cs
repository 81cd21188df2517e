using System.CodeDom.Compiler;
using System.Xml.Serialization;
using FenveZa.Devices;
using FenveZa.Setup.Tools;

namespace FenveZa.Setup.Services.Devices.EtherCAT
{
    /// <summary>
    /// Interface for a class that exports EtherCAT startup list files
    /// </summary>
    public interface IEtherCATStartupListExporter
    {
        /// <summary>
        /// Saves an ethernet startup list file for the specified device
        /// prompting the user with a file save-as dialog
        /// </summary>
        void PromptSaveToEtherCatStartupList(IDevice device, string initialFolderPath);

        /// <summary>
        /// Saves an ethernet startup list file for the specified device
        /// as the specified file path.
        /// </summary>
        void SaveToEtherCatStartupList(IDevice device, string path);
    }
}
