/*
 * Converts a legacy SP parameter file for a target drive, then shows a dialog with the drive
 * details and conversion errors so the user can accept or decline. Convert stores the converted
 * file's path in a field. ConvertedParameterFile later loads that path on demand, so it only
 * yields a file after a Convert call has stored a non-empty path.
 */
using System;
using System.ComponentModel.Composition;
using System.IO;
using System.Windows.Controls;
using System.Windows;

using FenveZa.Common;
using FenveZa.Parameters;
using FenveZa.Devices;
using FenveZa.Services.Parameters.SPParameterFileConverter.Views;

namespace FenveZa.Services.Parameters.SPParameterFileConverter
{
	[Export(typeof(IParameterFileConverter))]
    public class ConvertSpSkToGt8Oly : IParameterFileConverter
    {
        /// <summary>
        /// Path written by ConvertLegacyFile through its out argument. Empty means no converted
        /// file is available.
        /// </summary>
        private string _convertedFile = "";

        public string Name 
        { 
            get { return "CONVERT_SP_SK_TO_GT8_OLY"; } 
        }
        public IParameterFile ConvertedParameterFile
        {
            get 
            {
                if (!string.IsNullOrEmpty(_convertedFile))
                {
                    ParameterFile paramFile = new ParameterFile();
                    // A new ParameterFile is loaded on every read of the property. Any status
                    // other than FILE_OK gives null instead of a partly loaded file.
                    if (paramFile.Load(_convertedFile) != ParameterFileStatus.FILE_OK)
                        return null;
                    else
                        return paramFile;
                }
                else
                    return null;
            }
        }

        public ParameterFileStatus Convert(string sourceFileName, IDrive targetDrive)
        {
            ParameterFileStatus status;                       // processing ret
            LegacyParameterFileXml legacyParFile = new LegacyParameterFileXml(sourceFileName, false, targetDrive);
            // On a failed conversion the method returns before the dialog is built, so no error
            // window appears.
            status = legacyParFile.ConvertLegacyFile(out _convertedFile, targetDrive);
            if (status != ParameterFileStatus.FILE_OK)
                return status;

            // A null or empty drive current is shown as "0".
            string driveCurrent = string.IsNullOrEmpty(legacyParFile.DriveCurrent) ? "0" : legacyParFile.DriveCurrent;

            //display window for extensive error info
            ParConverter convertedParameters = new ParConverter() 
            {
                DecimalSeparator = legacyParFile.DecimalSeparator,
                OutputParfile = _convertedFile,
                DriveType = legacyParFile.SourceDriveType,
                DriveMode = legacyParFile.DriveMode,
                DriveName = legacyParFile.DriveName,
                DriveRegion = legacyParFile.DriveRegion,
                DriveVoltage = legacyParFile.DriveVoltage,
                DriveCurrent = driveCurrent,
                TextFileName = legacyParFile.TextFileName,
                MultiOption = legacyParFile.MultiOption
            };
            convertedParameters.SetErrorGrid(legacyParFile.Errors, legacyParFile.Gt8Values, legacyParFile.Gt8ExValues);
            // show the dialog 
            bool? result = convertedParameters.ShowDialog();
            // Only an explicit false changes the result, so a null dialog result keeps FILE_OK.
            // Declining leaves _convertedFile set, so ConvertedParameterFile can still load it.
            if (result == false)            //  conversion declined
                status = ParameterFileStatus.CONVERSION_CANCELED;

            return status;
        }
        public ParameterFileStatus Convert(IParameterFile sourceFile, IDrive targetDrive)
        {
            // Only conversion by file name is supported; this overload always throws.
            throw new NotSupportedException();
        }
    }
}
