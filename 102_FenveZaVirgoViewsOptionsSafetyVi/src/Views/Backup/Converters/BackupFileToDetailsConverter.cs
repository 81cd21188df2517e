using System;
using System.Linq;
using System.IO;
using System.Windows.Data;
using FenveZa.Parameters;
using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Backup;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Views.Backup.Converters
{
    /// <summary>Converts a backup file to the string shown in the collection.</summary>
    public class BackupFileToDetailsConverter : IValueConverter
    {
        #region IValueConverter
        /// <summary>
        ///     Returns the body for a backup file
        /// </summary>
        /// <param name="value">The value produced by the binding source.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        ///     A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return this.ParameterFileToBackupDetails(value as BackupFileViewModel);
        }

        /// <summary>
        ///     Not implemented
        /// </summary>
        /// <param name="value">The value that is produced by the binding target.</param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        ///     A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The converter is one-way; a two-way binding that writes back will throw.
            throw new NotImplementedException();
        }

        #endregion IValueConverter

        /// <summary>Get the desired details as text for this converter</summary>
        /// <param name="backup"> The backup file to get details for</param>
        /// <returns> Text of details</returns>
        private object ParameterFileToBackupDetails(BackupFileViewModel backup)
        {
            // A null item or a backup with no parameter file yields an empty string, so the list
            // row shows blank instead of throwing.
            if (backup?.ParameterFile == null)
            {
                return string.Empty;
            }

            // The date comes from the file system's creation time, not from anything stored in the
            // file, so copying the file changes it.
            var creationTime = File.GetCreationTime(backup.ParameterFile.FullPath);
            // Assumes every parameter file here is a DeviceXmlSerializer; any other type throws an
            // invalid cast. A missing "Backup label" property gives null.
            var backupLabel = backup.ParameterFile.PropertyCollection.FirstOrDefault(p => p.Name == "Backup label")?.Value;

            // Gives "2024-03-05 14:07      Left" for the label "Left", padded to ten characters; a
            // null label leaves only the date and a trailing space.
            return string.Format("{0:yyyy-MM-dd HH:mm} {1}", creationTime, backupLabel?.PadLeft(10));
        }
    }
}
