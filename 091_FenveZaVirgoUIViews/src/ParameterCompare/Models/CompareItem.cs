/*
 * Wraps one comparison source, which may be a device, a parameter file or anything else, together
 * with its position in the compare, and derives the text used to label it. The column header and
 * the list name are both worked out at call time from Source and from the settings object passed
 * at construction. A later change to Source or to ComparingAgainstDefaults therefore shows up on
 * the next call.
 */
namespace FenveZa.Virgo.UI.Views.ParameterCompare.Models
{
    using System;
    using System.IO;

    using FenveZa.Devices;
    using FenveZa.Parameters;
    using FenveZa.Virgo.UI.Views.ParameterCompare.Helpers;
    using FenveZa.Virgo.UI.Views.ParameterCompare.Strings;

    using NLog;
    
    internal class CompareItem
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        private readonly int _sourceIndex;
        private readonly CompareSettings _compareSettings;

        public CompareItem(int sourceIndex, CompareSettings compareSettings)
        {
            _sourceIndex = sourceIndex;
            _compareSettings = compareSettings;
        }

        /// <summary>
        /// Set after construction. Both label methods return a fallback string while it is null or
        /// of a type they do not recognise.
        /// </summary>
        public object Source { get; set; }

        public int SourceIndex => _sourceIndex;

        /// <summary>
        /// Converts the specified <see cref="Source"/> to a short string name suitable for
        /// displaying as a column header.
        /// </summary>
        internal string GetSourceColumnHeader()
        {
            // The defaults check comes first, so source index 2 is labelled as defaults while
            // comparing against defaults, even when it is an offline device or a file.
            if (SourceIndex == 2 && _compareSettings.ComparingAgainstDefaults)
            {
                return Strings.SR.DefaultsValueHeading;
            }
            else if (Source is IDevice device && device.OnlineState == FenveZa.Common.Devices.OnlineState.Offline)
            {
                return Strings.SR.OfflineValueHeading;
            }
            else if (Source is IParameterFile file)
            {
                string fileName = Path.GetFileName(file.FullPath);
                if (fileName != null)
                {
                    // Only a file named exactly "Online Snapshot.parfile", matched
                    // case-sensitively, counts as an online source. Any other file name gets the
                    // file heading.
                    return fileName.Equals("Online Snapshot.parfile") ? Strings.SR.OnlineValueHeading : Strings.SR.FileValueHeading;
                }
            }

            // Reached for an online device, a file with a null path, or any other source. It logs
            // a warning and uses the generic compare heading.
            Logger.Warn("Failed to find suitable column heading for source {0}", SourceIndex);
            return Strings.SR.CompareValueHeading;
        }
        
        /// <summary>
        /// Converts the specified <see cref="Source"/> to a short string name or type suitable for
        /// displaying in the source list.
        /// </summary>
        internal string GetSourceName()
        {
            // Unlike the column header, the defaults label here only applies when the source at
            // index 2 is a device.
            if (Source is IDevice device)
            {
                if (SourceIndex == 2 && _compareSettings.ComparingAgainstDefaults)
                {
                    return Strings.SR.CmpSourceDefaults;
                }

                // The order is the display name first, then a generic device label when there is
                // no classifier, then a label built from the classifier's device type.
                if (!string.IsNullOrEmpty(device.DisplayName))
                {
                    return device.DisplayName;
                }

                if (device.Classifier == null)
                {
                    return Strings.SR.CmpSourceDevice;
                }
                return CompareHelper.DeviceTypeToString(device.Classifier.DeviceType);
                
            }
            else if (Source is IParameterFile file)
            {
                return Path.GetFileNameWithoutExtension(file.FullPath);
            }

            return Strings.SR.CmpSourceParameters;
        }
    }
}
