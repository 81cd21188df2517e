// Written for this build: the part had callers of SR but no Strings/SR.Designer.cs or .resx; the texts in
// SR.resx are made from the key names (format placeholders counted from the callers); NoComms* as in FenveZa.Services.Devices.
namespace FenveZa.Services.TransferManager.UI.Strings
{
    /// <summary>
    /// Gives typed access to the texts in the assembly's embedded SR resource table. Each property
    /// below looks its key up again on every read and caches no text, so a change of Culture shows
    /// on the next read.
    /// </summary>
    internal class SR
    {
        /// <summary>
        /// Stays null until ResourceManager is first read, then holds the one manager that every
        /// later lookup reuses.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                // ReferenceEquals tests for null without going through any overloaded equality, so
                // the manager is built only on the first read.
                if (object.ReferenceEquals(resourceMan, null))
                {
                    // The base name has to match the embedded resource's manifest name (namespace,
                    // folder and file name without the .resources suffix). If no resource set is
                    // found under that name, GetString throws MissingManifestResourceException
                    // instead of returning a text.
                    resourceMan = new global::System.Resources.ResourceManager("FenveZa.Services.TransferManager.UI.Strings.SR", typeof(SR).Assembly);
                }
                return resourceMan;
            }
        }

        /// <summary>
        /// Null by default, and then GetString uses the current thread's CurrentUICulture. Setting
        /// it pins one culture for every property. A lookup falls back through parent cultures to
        /// the neutral texts; for "de-DE", a key is looked for in "de-DE", then "de", then the
        /// neutral table.
        /// </summary>
        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        /// <summary>
        /// Every property passes a literal key, not its own name. Renaming a property leaves its
        /// lookup unchanged, but renaming a resource entry means changing the string here to match.
        /// A key missing from a table that loads gives null rather than an exception.
        /// </summary>
        internal static string ActionButtonText_Cancel => ResourceManager.GetString("ActionButtonText_Cancel", Culture);
        internal static string ActionButtonText_Close => ResourceManager.GetString("ActionButtonText_Close", Culture);
        internal static string ActionButtonText_Download => ResourceManager.GetString("ActionButtonText_Download", Culture);
        internal static string ActionButtonText_Retry => ResourceManager.GetString("ActionButtonText_Retry", Culture);
        internal static string AllCompletedWithSomeWarnings => ResourceManager.GetString("AllCompletedWithSomeWarnings", Culture);
        internal static string BytesTransferred => ResourceManager.GetString("BytesTransferred", Culture);
        internal static string Cancelled => ResourceManager.GetString("Cancelled", Culture);
        internal static string CancelledUploadNoChange => ResourceManager.GetString("CancelledUploadNoChange", Culture);
        internal static string Completed => ResourceManager.GetString("Completed", Culture);
        /// <summary>
        /// Also used as the caption of the error box that DeleteUserProgPrompt shows when the
        /// device refuses to delete the file.
        /// </summary>
        internal static string DeleteUserProgramCommandText => ResourceManager.GetString("DeleteUserProgramCommandText", Culture);
        internal static string DeleteUserProgramCommandTooltip => ResourceManager.GetString("DeleteUserProgramCommandTooltip", Culture);
        internal static string DeployFPGACommandText => ResourceManager.GetString("DeployFPGACommandText", Culture);
        internal static string DeployUserProgramCommandText => ResourceManager.GetString("DeployUserProgramCommandText", Culture);
        internal static string DeployUserProgramCommandTooltip => ResourceManager.GetString("DeployUserProgramCommandTooltip", Culture);
        internal static string DeployUserProgramFailed => ResourceManager.GetString("DeployUserProgramFailed", Culture);
        internal static string DeployFPGACommandTooltip => ResourceManager.GetString("DeployFPGACommandTooltip", Culture);
        internal static string DeployWebpagesCommandText => ResourceManager.GetString("DeployWebpagesCommandText", Culture);
        internal static string DeployWebpagesCommandTooltip => ResourceManager.GetString("DeployWebpagesCommandTooltip", Culture);
        internal static string DeployFPGAConfirmMessage => ResourceManager.GetString("DeployFPGAConfirmMessage", Culture);
        /// <summary>
        /// Each DisabledReason text is returned exactly as stored; this class adds no device detail
        /// or formatting to it.
        /// </summary>
        internal static string DisabledReason_DriveActive => ResourceManager.GetString("DisabledReason_DriveActive", Culture);
        internal static string DisabledReason_DriveDerivativeMismatch => ResourceManager.GetString("DisabledReason_DriveDerivativeMismatch", Culture);
        internal static string DisabledReason_InvalidParameterFile => ResourceManager.GetString("DisabledReason_InvalidParameterFile", Culture);
        internal static string DisabledReason_NoComms => ResourceManager.GetString("DisabledReason_NoComms", Culture);
        internal static string DisabledReason_NoParameterFile => ResourceManager.GetString("DisabledReason_NoParameterFile", Culture);
        internal static string DisplaySelectedFileConversionIncomplete => ResourceManager.GetString("DisplaySelectedFileConversionIncomplete", Culture);
        internal static string DisplaySelectedFileConversionIncompleteTitle => ResourceManager.GetString("DisplaySelectedFileConversionIncompleteTitle", Culture);
        internal static string DisplaySelectedFileNotExist_Caption => ResourceManager.GetString("DisplaySelectedFileNotExist_Caption", Culture);
        internal static string DisplaySelectedFileNotExist_Title => ResourceManager.GetString("DisplaySelectedFileNotExist_Title", Culture);
        internal static string DownloadTitle => ResourceManager.GetString("DownloadTitle", Culture);
        internal static string FPGACRCError => ResourceManager.GetString("FPGACRCError", Culture);
        internal static string FPGATimeout => ResourceManager.GetString("FPGATimeout", Culture);
        internal static string FPGAUpdateSuccess => ResourceManager.GetString("FPGAUpdateSuccess", Culture);
        internal static string FPGAUpdateUnsuccessful => ResourceManager.GetString("FPGAUpdateUnsuccessful", Culture);
        internal static string FileFirmwareImage => ResourceManager.GetString("FileFirmwareImage", Culture);
        internal static string FileSystemImage => ResourceManager.GetString("FileSystemImage", Culture);
        internal static string FileTransferCancelled => ResourceManager.GetString("FileTransferCancelled", Culture);
        internal static string GetFPGADeploymentFileTitle => ResourceManager.GetString("GetFPGADeploymentFileTitle", Culture);
        internal static string GetSelectedFileTitle => ResourceManager.GetString("GetSelectedFileTitle", Culture);
        internal static string GetWebpagesDeploymentFileTitle => ResourceManager.GetString("GetWebpagesDeploymentFileTitle", Culture);
        internal static string IncompatibleFPGAFile => ResourceManager.GetString("IncompatibleFPGAFile", Culture);
        internal static string InitialisingTitle => ResourceManager.GetString("InitialisingTitle", Culture);
        internal static string InvalidFPGAFile => ResourceManager.GetString("InvalidFPGAFile", Culture);
        /// <summary>
        /// Fetched, like every text here, through the same ResourceManager and Culture, so it
        /// follows the same fallback and missing-key rules as the rest.
        /// </summary>
        internal static string NoCommsFindDriveMessage => ResourceManager.GetString("NoCommsFindDriveMessage", Culture);
        internal static string NoCommsTitle => ResourceManager.GetString("NoCommsTitle", Culture);
        internal static string NoFileSelected => ResourceManager.GetString("NoFileSelected", Culture);
        internal static string ParTransferInconsistentState => ResourceManager.GetString("ParTransferInconsistentState", Culture);
        internal static string SelectFileToSaveTitle => ResourceManager.GetString("SelectFileToSaveTitle", Culture);
        internal static string TransferCompletedWithWarnings => ResourceManager.GetString("TransferCompletedWithWarnings", Culture);
        internal static string TransferDriveCommandText => ResourceManager.GetString("TransferDriveCommandText", Culture);
        internal static string TransferDriveCommandTooltip => ResourceManager.GetString("TransferDriveCommandTooltip", Culture);
        internal static string TransferFailed => ResourceManager.GetString("TransferFailed", Culture);
        internal static string TransferFailedDriveDisconnected => ResourceManager.GetString("TransferFailedDriveDisconnected", Culture);
        internal static string TransferFailedDueToAccessDenied => ResourceManager.GetString("TransferFailedDueToAccessDenied", Culture);
        internal static string TransferFailedDueToCancellation => ResourceManager.GetString("TransferFailedDueToCancellation", Culture);
        internal static string TransferFailedDueToInvalidFileState => ResourceManager.GetString("TransferFailedDueToInvalidFileState", Culture);
        internal static string TransferFailedDueToParameterFileError => ResourceManager.GetString("TransferFailedDueToParameterFileError", Culture);
        internal static string TransferFailedDueToTimeout => ResourceManager.GetString("TransferFailedDueToTimeout", Culture);
        internal static string TransferFailedDueToTimeoutDownload => ResourceManager.GetString("TransferFailedDueToTimeoutDownload", Culture);
        internal static string TransferFileCommandText => ResourceManager.GetString("TransferFileCommandText", Culture);
        internal static string TransferFileCommandTooltip => ResourceManager.GetString("TransferFileCommandTooltip", Culture);
        internal static string TransferState_Cancelled => ResourceManager.GetString("TransferState_Cancelled", Culture);
        internal static string TransferState_Cancelling => ResourceManager.GetString("TransferState_Cancelling", Culture);
        /// <summary>
        /// Returned as stored, with its placeholders still unfilled. The caller formats it with its
        /// own arguments, so those arguments must cover every placeholder index in the text, or
        /// string.Format throws FormatException. For example, a text using {0} and {1} needs two
        /// arguments.
        /// </summary>
        internal static string TransferState_FailedFormat => ResourceManager.GetString("TransferState_FailedFormat", Culture);
        internal static string TransferState_Ready => ResourceManager.GetString("TransferState_Ready", Culture);
        internal static string TransferState_Skipped => ResourceManager.GetString("TransferState_Skipped", Culture);
        internal static string TransferState_SkippedDuplicateComms => ResourceManager.GetString("TransferState_SkippedDuplicateComms", Culture);
        /// <summary>
        /// Follows the same rule as TransferState_FailedFormat: the caller fills its placeholders,
        /// so the text and the caller's arguments have to change together.
        /// </summary>
        internal static string TransferState_SkippedFormat => ResourceManager.GetString("TransferState_SkippedFormat", Culture);
        /// <summary>
        /// Keys are matched exactly and case-sensitively, spelt as they stand here, because the
        /// manager's IgnoreCase is left false. The resource entry has to carry this exact spelling.
        /// </summary>
        internal static string TransferState_Transfered => ResourceManager.GetString("TransferState_Transfered", Culture);
        internal static string TransferState_Unknown => ResourceManager.GetString("TransferState_Unknown", Culture);
        internal static string TransferState_Validating => ResourceManager.GetString("TransferState_Validating", Culture);
        internal static string UnnamedDrive => ResourceManager.GetString("UnnamedDrive", Culture);
        internal static string UploadUserProgramCmdText => ResourceManager.GetString("UploadUserProgramCmdText", Culture);
        /// <summary>
        /// The message that UserProgramCommand.DisplayNoProgramMessage shows in an info box, with
        /// UserProgramTitle as its caption, when a device holds no user program.
        /// </summary>
        internal static string NoUserProgram => ResourceManager.GetString("NoUserProgram", Culture);
        internal static string UserProgramTitle => ResourceManager.GetString("UserProgramTitle", Culture);
        /// <summary>
        /// DeleteUserProgPrompt uses this as the whole question for a drive. For an MCi option
        /// module it appends " (" plus the module's display name plus ")", so the text has to read
        /// well both with and without that suffix.
        /// </summary>
        internal static string DeleteUserProgramPrompt => ResourceManager.GetString("DeleteUserProgramPrompt", Culture);
        /// <summary>
        /// Shown by DeleteUserProgPrompt when the connection's DeleteFile returns false. The prompt
        /// then stays open with its result unset, so Delete can be pressed again.
        /// </summary>
        internal static string DeleteUserProgramFailed => ResourceManager.GetString("DeleteUserProgramFailed", Culture);
    }
}
