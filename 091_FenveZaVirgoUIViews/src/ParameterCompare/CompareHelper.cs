using FenveZa.Core.Data;

using FenveZa.Devices;
using FenveZa.Services.Devices;

namespace FenveZa.Virgo.UI.Views.ParameterCompare
{
    using System.Windows.Input;
    using FenveZa.Virgo.Common.DriveControls;
    using FenveZa.Virgo.UI.Views.Common.ParameterCompare;

    /// <summary>
    /// Helper class for the compare tool to launch from from other places and 
    /// bypass the standard boot code for the tool's tarting situation.
    /// </summary>
    internal class CompareHelper
    {
        /// <summary>
        /// The argument for use with the <see cref="ICommand"/> when passing a file name for defaults file usage;
        /// Passed through a <seealso cref="ParameterCompareViewInfo"/>
        /// </summary>
        public static string FileToDefaultsArgument = "FileToDriveDefaults";

        /// <summary>
        /// The argument that accepts the full file path for an argument in <see cref="ParameterCompareViewInfo"/>
        /// </summary>
        public static string FilePathToDefaultsArgument = "FilePathToDefaultsArgument";

        /// <summary>
        /// The argument for use with the <see cref="ICommand"/> for passing a device rather than a file name; Passed as 
        /// an argument in a <seealso cref="ParameterCompareViewInfo"/>
        /// </summary>
        public static string DeviceToDefaultsArgument = "DeviceToDefaults";

        /// <summary>
        /// The argument for use with the <see cref="ICommand"/> for passing a file name; Passed as an argument in 
        /// a <seealso cref="ParameterCompareViewInfo"/>
        /// </summary>
        public static string FileToDriveValuesArgument = "FileToDriveValuesArgument";

        /// <summary>
        /// The argument for use with the <see cref="ICommand"/> for passing a file for the first file; Passed as an argument in 
        /// a <seealso cref="ParameterCompareViewInfo"/>
        /// </summary>
        public static string FileToFile1Argument = "File1";

        /// <summary>
        /// The argument for use with the <see cref="ICommand"/> for passing a file for the second file; Passed as an argument in 
        /// a <seealso cref="ParameterCompareViewInfo"/>
        /// </summary>
        public static string FileToFile2Argument = "File2";

        /// <summary>
        /// Gets the device for an item to be used
        /// </summary>
        /// <param name="parameter">The setting to be evaluated</param>
        /// <returns>The drive associated with the setting</returns>
        internal static IDrive GetDevice(object parameter)
        {
            // Anything that is not a CTItem, including null, yields null rather than throwing.
            var item = parameter as CTItem;
            if (item != null)
            {
                // The drive is resolved through the item's parent chain, so an item nested below a
                // drive still maps to that drive.
                return CTItem.RecursiveParentLookup<IDrive>(item);
            }
            return null;
        }

        /// <summary>
        /// Launches a view
        /// </summary>
        /// <param name="parameter">
        /// The parameter or the EBC file. This needs to be a CTItem.
        /// </param>
        /// <param name="info">The parameter compare view information - provides intialization options</param>
        internal static void DoLaunchView(object parameter, ParameterCompareViewInfo info)
        {
            // With no drive, or a drive with no launch command, this call silently does nothing.
            IDrive drive = GetDevice(parameter);
            if (drive != null)
            {
                ICommand command = drive.GetViewLaunchCommand();
                if (command != null)
                {
                    // The info object itself is the command argument, so the keys declared above
                    // reach the view through its Arguments dictionary.
                    command.Execute(info);
                }
            }
        }
    }
}
