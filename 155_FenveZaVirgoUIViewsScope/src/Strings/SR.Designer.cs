namespace FenveZa.Virgo.UI.Views.Scope.Strings {
    using System;

    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    public class SR {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal SR() {
        }

        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("FenveZa.Virgo.UI.Views.Scope.Strings.SR", typeof(SR).Assembly);
                }
                return resourceMan;
            }
        }

        public static global::System.Globalization.CultureInfo Culture {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        /// <summary>
        ///   Looks up a localized string similar to Drive ID {0}.
        /// </summary>
        public static string CSVHeaderTextDriveID {
            get {
                return ResourceManager.GetString("CSVHeaderTextDriveID", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Sample serial time.
        /// </summary>
        public static string CSVHeaderTextSampleSerialTime {
            get {
                return ResourceManager.GetString("CSVHeaderTextSampleSerialTime", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Sample time stamp.
        /// </summary>
        public static string CSVHeaderTextSampleTimeStamp {
            get {
                return ResourceManager.GetString("CSVHeaderTextSampleTimeStamp", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Trace 1 value {0} slot {1}.
        /// </summary>
        public static string CSVHeaderTextTrace1 {
            get {
                return ResourceManager.GetString("CSVHeaderTextTrace1", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Trace 2 value {0} slot {1}.
        /// </summary>
        public static string CSVHeaderTextTrace2 {
            get {
                return ResourceManager.GetString("CSVHeaderTextTrace2", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Trace 3 value {0} slot {1}.
        /// </summary>
        public static string CSVHeaderTextTrace3 {
            get {
                return ResourceManager.GetString("CSVHeaderTextTrace3", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Trace 4 value {0} slot {1}.
        /// </summary>
        public static string CSVHeaderTextTrace4 {
            get {
                return ResourceManager.GetString("CSVHeaderTextTrace4", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to {0} ({1}).
        /// </summary>
        public static string ChartLegendTitleFormat {
            get {
                return ResourceManager.GetString("ChartLegendTitleFormat", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The scope could not be armed..
        /// </summary>
        public static string ErrorMessage_ArmCommandExecution {
            get {
                return ResourceManager.GetString("ErrorMessage_ArmCommandExecution", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The data could not be copied to the clipboard..
        /// </summary>
        public static string ErrorMessage_CopyDataToClipboardCommandExecution {
            get {
                return ResourceManager.GetString("ErrorMessage_CopyDataToClipboardCommandExecution", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The CSV data could not be created..
        /// </summary>
        public static string ErrorMessage_CreateCSVFormat {
            get {
                return ResourceManager.GetString("ErrorMessage_CreateCSVFormat", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The scope file could not be uploaded..
        /// </summary>
        public static string ErrorMessage_UploadCommand {
            get {
                return ResourceManager.GetString("ErrorMessage_UploadCommand", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The binary file could not be created: {0}.
        /// </summary>
        public static string ExportToBinaryFormatError {
            get {
                return ResourceManager.GetString("ExportToBinaryFormatError", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The CSV file could not be created: {0}.
        /// </summary>
        public static string ExportToCSVFileCreationError {
            get {
                return ResourceManager.GetString("ExportToCSVFileCreationError", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Export.
        /// </summary>
        public static string ExportToDiskText {
            get {
                return ResourceManager.GetString("ExportToDiskText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The file cannot be overwritten. Please choose another name..
        /// </summary>
        public static string ExportToDisk_CantOverwrite {
            get {
                return ResourceManager.GetString("ExportToDisk_CantOverwrite", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to There is no data to export..
        /// </summary>
        public static string ExportToDisk_NoData {
            get {
                return ResourceManager.GetString("ExportToDisk_NoData", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The data was exported..
        /// </summary>
        public static string ExportToDisk_OK {
            get {
                return ResourceManager.GetString("ExportToDisk_OK", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The data could not be loaded from the file..
        /// </summary>
        public static string LoadDataFromFileError {
            get {
                return ResourceManager.GetString("LoadDataFromFileError", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Scope files (*.dat)|*.dat|All files (*.*)|*.*.
        /// </summary>
        public static string LoadFile_Filter {
            get {
                return ResourceManager.GetString("LoadFile_Filter", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Live.
        /// </summary>
        public static string SR_Live {
            get {
                return ResourceManager.GetString("SR_Live", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Scope files (*.dat)|*.dat|CSV files (*.csv)|*.csv.
        /// </summary>
        public static string SaveAs_Filter {
            get {
                return ResourceManager.GetString("SaveAs_Filter", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to No data available..
        /// </summary>
        public static string Scope_NoDataAvailable {
            get {
                return ResourceManager.GetString("Scope_NoDataAvailable", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Acquiring data....
        /// </summary>
        public static string StatusMessage_AcquiringData {
            get {
                return ResourceManager.GetString("StatusMessage_AcquiringData", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Reading data....
        /// </summary>
        public static string StatusMessage_ReadingData {
            get {
                return ResourceManager.GetString("StatusMessage_ReadingData", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Ready.
        /// </summary>
        public static string StatusMessage_Ready {
            get {
                return ResourceManager.GetString("StatusMessage_Ready", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Waiting for data....
        /// </summary>
        public static string StatusMessage_WaitingForData {
            get {
                return ResourceManager.GetString("StatusMessage_WaitingForData", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Waiting for trigger....
        /// </summary>
        public static string StatusMessage_WaitingForTrigger {
            get {
                return ResourceManager.GetString("StatusMessage_WaitingForTrigger", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Sets up the drive's data logger and shows the captured traces..
        /// </summary>
        public static string ToolDescription {
            get {
                return ResourceManager.GetString("ToolDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Scope.
        /// </summary>
        public static string ToolTitle {
            get {
                return ResourceManager.GetString("ToolTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Scope.
        /// </summary>
        public static string ToolTitleForElevator {
            get {
                return ResourceManager.GetString("ToolTitleForElevator", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to A transfer is in progress..
        /// </summary>
        public static string TransferInProgress {
            get {
                return ResourceManager.GetString("TransferInProgress", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Upload scope file.
        /// </summary>
        public static string UploadScopeFileCommand_Title {
            get {
                return ResourceManager.GetString("UploadScopeFileCommand_Title", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Uploads the captured scope file from the drive..
        /// </summary>
        public static string UploadScopeFileCommand_ToolTip {
            get {
                return ResourceManager.GetString("UploadScopeFileCommand_ToolTip", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Warning.
        /// </summary>
        public static string Warning {
            get {
                return ResourceManager.GetString("Warning", resourceCulture);
            }
        }
            /// <summary>
        ///   Looks up a localized string similar to ms.
        /// </summary>
        public static string TimeUnitSymbol {
            get {
                return ResourceManager.GetString("TimeUnitSymbol", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The scope file was uploaded..
        /// </summary>
        public static string UploadScopeFileDialog_TransferCompleted {
            get {
                return ResourceManager.GetString("UploadScopeFileDialog_TransferCompleted", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The scope file could not be uploaded: {0}.
        /// </summary>
        public static string UploadScopeFileDialog_TransferErrors {
            get {
                return ResourceManager.GetString("UploadScopeFileDialog_TransferErrors", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to the file is missing.
        /// </summary>
        public static string FileMissing {
            get {
                return ResourceManager.GetString("FileMissing", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to the file could not be read.
        /// </summary>
        public static string FileReadError {
            get {
                return ResourceManager.GetString("FileReadError", resourceCulture);
            }
        }
    }
}
