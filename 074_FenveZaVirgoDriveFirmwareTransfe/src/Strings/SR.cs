/*
 * Exposes the firmware transfer feature's localized texts as static string properties, each
 * fetching one entry by key from the embedded SR resources. Every string property goes through the
 * lazily built ResourceManager and passes the shared resourceCulture, so one assignment to Culture
 * changes the language of every later lookup in the process. Nothing is cached here except the
 * manager itself. Each read performs a fresh lookup, and a key found in no culture yields null. No
 * call order is needed, because the first read of any property builds the manager on demand.
 */
namespace FenveZa.Virgo.Drive.FirmwareTransfer.Strings
{
    /// <summary>
    /// Strongly-typed string resources.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class SR
    {
        /// <summary>
        /// Null until the first read of ResourceManager, which every string property below
        /// triggers; from then on it holds the single manager used by all lookups.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;

        /// <summary>
        /// A plain static field, not per thread, so its value is seen by every thread. While it is
        /// null, GetString uses the calling thread's CurrentUICulture, so two threads with
        /// different UI cultures can receive different texts for the same property.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;

        /// <summary>
        /// The attribute only silences analysis rule CA1811 for this constructor. The constructor
        /// holds no state and sets nothing, because every member of the class is static.
        /// </summary>
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal SR()
        {
        }

        /// <summary>
        /// Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                // ReferenceEquals compares references directly, so no overloaded equality operator
                // can affect the test. The manager is built on the first read only and reused
                // after that.
                if (object.ReferenceEquals(resourceMan, null))
                {
                    // The base name must equal the manifest name of the embedded resources.
                    // Neutral text is read from the assembly that contains SR, and
                    // culture-specific text from its satellite assemblies. If no neutral resources
                    // exist under this name, GetString throws MissingManifestResourceException
                    // instead of returning null.
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("FenveZa.Virgo.Drive.FirmwareTransfer.Strings.SR", typeof(SR).Assembly);
                    resourceMan = temp;
                }
                // Later reads return the same manager, which caches a resource set per culture, so
                // repeated lookups do not reload resources from the assembly.
                return resourceMan;
            }
        }

        /// <summary>
        /// Overrides the current thread's CurrentUICulture property for all
        /// resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            // Stays null until some caller assigns a culture. Null here means every lookup follows
            // the reading thread's UI culture.
            get
            {
                return resourceCulture;
            }
            // The assignment is process-wide and applies from the next property read onward. Text
            // a caller has already fetched is not refreshed.
            set
            {
                // Example: after Culture is set to de-DE, a lookup tries de-DE, then de, then the
                // neutral resources, and returns the first entry it finds for the key.
                resourceCulture = value;
            }
        }

        /// <summary>
        /// The key literal, not the property name, decides what is fetched. Renaming this property
        /// leaves the returned text unchanged, while renaming the entry in the resources requires
        /// the literal to change too.
        /// </summary>
        internal static string ActiveProgramWarning
        {
            get
            {
                return ResourceManager.GetString("ActiveProgramWarning", resourceCulture);
            }
        }

        /// <summary>
        /// Keys match case-sensitively, because the manager's IgnoreCase stays at its default of
        /// false. The capitals in this literal must therefore match the stored entry letter for
        /// letter.
        /// </summary>
        internal static string ADSUnsupportedFirmwareWarning
        {
            get
            {
                return ResourceManager.GetString("ADSUnsupportedFirmwareWarning", resourceCulture);
            }
        }

        /// <summary>
        /// Returns the stored text for the current lookup culture. When neither the chosen culture
        /// nor the neutral resources hold this key, the property returns null.
        /// </summary>
        internal static string AlliancePremDriveFirmware
        {
            get
            {
                return ResourceManager.GetString("AlliancePremDriveFirmware", resourceCulture);
            }
        }

        /// <summary>
        /// Each read calls GetString again, so changing Culture between two reads of this property
        /// can return two different translations.
        /// </summary>
        internal static string AppsWarning
        {
            get
            {
                return ResourceManager.GetString("AppsWarning", resourceCulture);
            }
        }

        /// <summary>
        /// BackupComplete, BackupFailed and BackupFailedContinue are three independent keys. The
        /// shared prefix plays no part in the lookup, and each entry can be translated or missing
        /// on its own.
        /// </summary>
        internal static string BackupComplete
        {
            get
            {
                return ResourceManager.GetString("BackupComplete", resourceCulture);
            }
        }

        internal static string BackupFailed
        {
            get
            {
                return ResourceManager.GetString("BackupFailed", resourceCulture);
            }
        }

        /// <summary>
        /// Keys are matched as whole strings, so this one is not found by a lookup for
        /// BackupFailed, and the reverse is also true.
        /// </summary>
        internal static string BackupFailedContinue
        {
            get
            {
                return ResourceManager.GetString("BackupFailedContinue", resourceCulture);
            }
        }

        /// <summary>
        /// Read from a worker thread while Culture is null, the text follows that worker's
        /// CurrentUICulture, not the UI thread's.
        /// </summary>
        internal static string BytesSaved
        {
            get
            {
                return ResourceManager.GetString("BytesSaved", resourceCulture);
            }
        }

        /// <summary>
        /// GetString throws InvalidOperationException if the entry stored under this key is not a
        /// string, so the entry must remain a string resource.
        /// </summary>
        internal static string BytesTransferred
        {
            get
            {
                return ResourceManager.GetString("BytesTransferred", resourceCulture);
            }
        }

        /// <summary>
        /// The two CannotUpdateViaMCi keys differ only by the word Elevator. Each is looked up on
        /// its own, and a missing translation for one does not affect the other.
        /// </summary>
        internal static string CannotUpdateElevatorViaMCi
        {
            get
            {
                return ResourceManager.GetString("CannotUpdateElevatorViaMCi", resourceCulture);
            }
        }

        internal static string CannotUpdateViaMCi
        {
            get
            {
                return ResourceManager.GetString("CannotUpdateViaMCi", resourceCulture);
            }
        }

        /// <summary>
        /// Digits and capitals in the key, such as the V2 at the end, are part of the match and
        /// must be kept exactly.
        /// </summary>
        internal static string CannotUpdateViaProfinetV2
        {
            get
            {
                return ResourceManager.GetString("CannotUpdateViaProfinetV2", resourceCulture);
            }
        }

        /// <summary>
        /// The entry is returned exactly as stored. This class does no formatting, so any
        /// placeholders in the text reach the caller unchanged.
        /// </summary>
        internal static string ClassifierMismatchFormat
        {
            get
            {
                return ResourceManager.GetString("ClassifierMismatchFormat", resourceCulture);
            }
        }

        /// <summary>
        /// Like every other property here, this one is read-only. Callers can read the text but
        /// cannot replace it through this class.
        /// </summary>
        internal static string ClearingDerivativeImage
        {
            get
            {
                return ResourceManager.GetString("ClearingDerivativeImage", resourceCulture);
            }
        }

        /// <summary>
        /// The three CloseViews_ keys contain underscores as ordinary characters. The lookup does
        /// not treat them as separators or a hierarchy.
        /// </summary>
        internal static string CloseViews_ContinueQuestion
        {
            get
            {
                return ResourceManager.GetString("CloseViews_ContinueQuestion", resourceCulture);
            }
        }

        internal static string CloseViews_Introduction
        {
            get
            {
                return ResourceManager.GetString("CloseViews_Introduction", resourceCulture);
            }
        }

        /// <summary>
        /// An absent translation falls back culture by culture down to the neutral resources, so a
        /// partly translated satellite still yields text for every key stored in the neutral file.
        /// </summary>
        internal static string CloseViews_NotAllClosed
        {
            get
            {
                return ResourceManager.GetString("CloseViews_NotAllClosed", resourceCulture);
            }
        }

        /// <summary>
        /// Every culture's satellite is searched under the same key, so the key must be identical
        /// across all of them for a translation to be found.
        /// </summary>
        internal static string CommsEstablishedWithDrive
        {
            get
            {
                return ResourceManager.GetString("CommsEstablishedWithDrive", resourceCulture);
            }
        }

        /// <summary>
        /// Returns null, not an empty string, when the key is found in no culture. Any caller using
        /// the result must expect that case.
        /// </summary>
        internal static string CommsLost
        {
            get
            {
                return ResourceManager.GetString("CommsLost", resourceCulture);
            }
        }

        /// <summary>
        /// The lookup goes through the cached manager, so this read costs a dictionary search in
        /// the cached resource set rather than a reload of the resources.
        /// </summary>
        internal static string CommsNotReestablished
        {
            get
            {
                return ResourceManager.GetString("CommsNotReestablished", resourceCulture);
            }
        }

        /// <summary>
        /// This long key is passed to GetString verbatim. Any spelling change, even in one of its
        /// underscores, makes the lookup miss and return null.
        /// </summary>
        internal static string Connection_DefaultDriveAndRestoreComms_Drive_reset_in_progress
        {
            get
            {
                return ResourceManager.GetString("Connection_DefaultDriveAndRestoreComms_Drive_reset_in_progress", resourceCulture);
            }
        }

        /// <summary>
        /// Shares its leading part with the key above, but the lookup compares whole keys, so both
        /// need their own entries.
        /// </summary>
        internal static string Connection_DefaultDriveAndRestoreComms_Setting_drive_defaults
        {
            get
            {
                return ResourceManager.GetString("Connection_DefaultDriveAndRestoreComms_Setting_drive_defaults", resourceCulture);
            }
        }

        /// <summary>
        /// With Culture set to fr-CA, the lookup tries fr-CA, then fr, then the neutral resources,
        /// and returns the first entry found under this key.
        /// </summary>
        internal static string Connection_TransferFile_Waiting_for_transfer
        {
            get
            {
                return ResourceManager.GetString("Connection_TransferFile_Waiting_for_transfer", resourceCulture);
            }
        }

        /// <summary>
        /// The segment GT8 is part of the key as written and is matched case-sensitively like the
        /// rest.
        /// </summary>
        internal static string Connection_TransferGT8DriveFirmware_Starting_firmware_transfer
        {
            get
            {
                return ResourceManager.GetString("Connection_TransferGT8DriveFirmware_Starting_firmware_transfer", resourceCulture);
            }
        }

        /// <summary>
        /// The Preparing_drive and Starting_firmware_transfer keys below differ only in their last
        /// segment. Each is resolved independently.
        /// </summary>
        internal static string Connection_TransferHeliumDriveFirmware_Preparing_drive
        {
            get
            {
                return ResourceManager.GetString("Connection_TransferHeliumDriveFirmware_Preparing_drive", resourceCulture);
            }
        }

        internal static string Connection_TransferHeliumDriveFirmware_Starting_firmware_transfer
        {
            get
            {
                return ResourceManager.GetString("Connection_TransferHeliumDriveFirmware_Starting_firmware_transfer", resourceCulture);
            }
        }

        /// <summary>
        /// Returns text for the lookup culture in effect at the moment of the read. A later change
        /// of Culture does not update strings already handed out.
        /// </summary>
        internal static string Connection_Waiting_for_option_slot_reset
        {
            get
            {
                return ResourceManager.GetString("Connection_Waiting_for_option_slot_reset", resourceCulture);
            }
        }

        /// <summary>
        /// A short, generic key like this shares one namespace with every other key in SR, and a
        /// key names exactly one entry there.
        /// </summary>
        internal static string ControlTable
        {
            get
            {
                return ResourceManager.GetString("ControlTable", resourceCulture);
            }
        }

        /// <summary>
        /// The property stands outside the alphabetical run of its neighbours. Where it sits in the
        /// class has no effect on the lookup, which uses only the literal.
        /// </summary>
        internal static string Lanterix100ResetWarning
        {
            get
            {
                return ResourceManager.GetString("Lanterix100ResetWarning", resourceCulture);
            }
        }

        /// <summary>
        /// With Culture null, the language comes from CurrentUICulture at the time of the read, not
        /// from the culture that was current when the manager was built.
        /// </summary>
        internal static string CurrentFirmwareUnsupported
        {
            get
            {
                return ResourceManager.GetString("CurrentFirmwareUnsupported", resourceCulture);
            }
        }

        /// <summary>
        /// Reads go through the ResourceManager property, so this getter creates the manager if it
        /// is the first member touched.
        /// </summary>
        internal static string CurrentlyDownloading
        {
            get
            {
                return ResourceManager.GetString("CurrentlyDownloading", resourceCulture);
            }
        }

        /// <summary>
        /// Each call returns whatever the resources hold for this key. No default text is supplied
        /// in code when the entry is missing.
        /// </summary>
        internal static string DefaultWaitText
        {
            get
            {
                return ResourceManager.GetString("DefaultWaitText", resourceCulture);
            }
        }

        /// <summary>
        /// Like its neighbours, this name is used here only as a key string. The class attaches no
        /// other meaning to it.
        /// </summary>
        internal static string DerivativeImage
        {
            get
            {
                return ResourceManager.GetString("DerivativeImage", resourceCulture);
            }
        }

        /// <summary>
        /// The three DerivativeType keys are separate entries. Requesting one never returns the
        /// text of another, even when that one is missing.
        /// </summary>
        internal static string DerivativeTypeBasicEth
        {
            get
            {
                return ResourceManager.GetString("DerivativeTypeBasicEth", resourceCulture);
            }
        }

        internal static string DerivativeTypeEth
        {
            get
            {
                return ResourceManager.GetString("DerivativeTypeEth", resourceCulture);
            }
        }

        /// <summary>
        /// The digits in the key are matched as characters. RS485 and Rs485 would be two different
        /// keys.
        /// </summary>
        internal static string DerivativeTypeRS485
        {
            get
            {
                return ResourceManager.GetString("DerivativeTypeRS485", resourceCulture);
            }
        }

        /// <summary>
        /// Each read performs a full culture fallback search, so a missing translation costs a few
        /// dictionary probes per read but still returns neutral text when it exists.
        /// </summary>
        internal static string DisconnectDriveEnable
        {
            get
            {
                return ResourceManager.GetString("DisconnectDriveEnable", resourceCulture);
            }
        }

        /// <summary>
        /// Done, Error, Warning, Unknown and Progress are short keys in the same resource set as
        /// the long ones. Only the exact literal distinguishes them.
        /// </summary>
        internal static string Done
        {
            get
            {
                return ResourceManager.GetString("Done", resourceCulture);
            }
        }

        /// <summary>
        /// The text for this key is resolved at the moment of the read, so a caller that stores the
        /// result keeps the language that was current then.
        /// </summary>
        internal static string DownloadAborted
        {
            get
            {
                return ResourceManager.GetString("DownloadAborted", resourceCulture);
            }
        }

        /// <summary>
        /// DownloadComplete and the DownloadOptionComplete, DownloadPowerComplete and
        /// DownloadUserComplete keys further down are all distinct entries looked up separately.
        /// </summary>
        internal static string DownloadComplete
        {
            get
            {
                return ResourceManager.GetString("DownloadComplete", resourceCulture);
            }
        }

        /// <summary>
        /// Downloaded and DownloadComplete share letters but not the whole key, so neither lookup
        /// can return the other's text.
        /// </summary>
        internal static string Downloaded
        {
            get
            {
                return ResourceManager.GetString("Downloaded", resourceCulture);
            }
        }

        /// <summary>
        /// When the key is absent from every culture, the getter hands back null and raises no
        /// exception, unless the neutral resources themselves cannot be found.
        /// </summary>
        internal static string DownloadFailed
        {
            get
            {
                return ResourceManager.GetString("DownloadFailed", resourceCulture);
            }
        }

        /// <summary>
        /// The abbreviation Msg is part of the key and must match the entry as stored.
        /// </summary>
        internal static string DownloadFailRetryMsg
        {
            get
            {
                return ResourceManager.GetString("DownloadFailRetryMsg", resourceCulture);
            }
        }

        /// <summary>
        /// Like every property here, the lookup uses the shared resourceCulture, so a culture set
        /// elsewhere in the program applies to this text as well.
        /// </summary>
        internal static string DownloadFailTimeout
        {
            get
            {
                return ResourceManager.GetString("DownloadFailTimeout", resourceCulture);
            }
        }

        /// <summary>
        /// The four Downloading keys from here on are fetched independently. A translation can
        /// exist for some and be missing for others.
        /// </summary>
        internal static string DownloadingControlTable
        {
            get
            {
                return ResourceManager.GetString("DownloadingControlTable", resourceCulture);
            }
        }

        internal static string DownloadingPowerFirmware
        {
            get
            {
                return ResourceManager.GetString("DownloadingPowerFirmware", resourceCulture);
            }
        }

        internal static string DownloadingPowerTable
        {
            get
            {
                return ResourceManager.GetString("DownloadingPowerTable", resourceCulture);
            }
        }

        internal static string DownloadingUserFirmware
        {
            get
            {
                return ResourceManager.GetString("DownloadingUserFirmware", resourceCulture);
            }
        }

        /// <summary>
        /// DownloadInhibitComms and DownloadInhibitCommsResolution are separate keys. A missing
        /// Resolution entry returns null even when the first key resolves.
        /// </summary>
        internal static string DownloadInhibitComms
        {
            get
            {
                return ResourceManager.GetString("DownloadInhibitComms", resourceCulture);
            }
        }

        internal static string DownloadInhibitCommsResolution
        {
            get
            {
                return ResourceManager.GetString("DownloadInhibitCommsResolution", resourceCulture);
            }
        }

        /// <summary>
        /// The key is case-sensitive, so the capital V in UnderVoltage must match the stored name.
        /// </summary>
        internal static string DownloadInhibitUnderVoltage
        {
            get
            {
                return ResourceManager.GetString("DownloadInhibitUnderVoltage", resourceCulture);
            }
        }

        /// <summary>
        /// Returned unchanged from the resources. Any version numbers or names in the displayed
        /// message would have to be added by the caller.
        /// </summary>
        internal static string DownloadOptionComplete
        {
            get
            {
                return ResourceManager.GetString("DownloadOptionComplete", resourceCulture);
            }
        }

        internal static string DownloadPowerComplete
        {
            get
            {
                return ResourceManager.GetString("DownloadPowerComplete", resourceCulture);
            }
        }

        internal static string DownloadUserComplete
        {
            get
            {
                return ResourceManager.GetString("DownloadUserComplete", resourceCulture);
            }
        }

        /// <summary>
        /// Differs from DownloadUserComplete only by the word Program. Both keys must exist for
        /// both lookups to succeed.
        /// </summary>
        internal static string DownloadUserProgramComplete
        {
            get
            {
                return ResourceManager.GetString("DownloadUserProgramComplete", resourceCulture);
            }
        }

        /// <summary>
        /// The text is localized like all the others, so the question shown follows the lookup
        /// culture in effect when this is read.
        /// </summary>
        internal static string DoYouWishToExit
        {
            get
            {
                return ResourceManager.GetString("DoYouWishToExit", resourceCulture);
            }
        }

        internal static string DriveEthernetFirmware
        {
            get
            {
                return ResourceManager.GetString("DriveEthernetFirmware", resourceCulture);
            }
        }

        /// <summary>
        /// DriveFwInvalid and the PowerFwInvalid key further down follow the same shape but are
        /// separate entries.
        /// </summary>
        internal static string DriveFwInvalid
        {
            get
            {
                return ResourceManager.GetString("DriveFwInvalid", resourceCulture);
            }
        }

        /// <summary>
        /// Each read repeats the lookup and does not keep the previous result. Frequent reads cost
        /// one resource-set search each.
        /// </summary>
        internal static string DriveInBootloaderMode
        {
            get
            {
                return ResourceManager.GetString("DriveInBootloaderMode", resourceCulture);
            }
        }

        internal static string DriveIsDisabled
        {
            get
            {
                return ResourceManager.GetString("DriveIsDisabled", resourceCulture);
            }
        }

        internal static string DriveIsRunning
        {
            get
            {
                return ResourceManager.GetString("DriveIsRunning", resourceCulture);
            }
        }

        /// <summary>
        /// A key missing from a satellite but present in the neutral resources yields the neutral
        /// text, so the caller always gets some text when the neutral entry exists.
        /// </summary>
        internal static string DriveNotSupported
        {
            get
            {
                return ResourceManager.GetString("DriveNotSupported", resourceCulture);
            }
        }

        /// <summary>
        /// The DrivePowerFirmwareCannotBeUpdated and DriveUserFirmwareCannotBeUpdated keys differ
        /// only in one word. Each has its own entry and translation.
        /// </summary>
        internal static string DrivePowerFirmwareCannotBeUpdated
        {
            get
            {
                return ResourceManager.GetString("DrivePowerFirmwareCannotBeUpdated", resourceCulture);
            }
        }

        /// <summary>
        /// DrivePowerMismatchMajor is a proper prefix of DrivePowerMismatchMajorMinor, but lookups
        /// match whole keys, so neither returns the other's text.
        /// </summary>
        internal static string DrivePowerMismatchMajor
        {
            get
            {
                return ResourceManager.GetString("DrivePowerMismatchMajor", resourceCulture);
            }
        }

        internal static string DrivePowerMismatchMajorMinor
        {
            get
            {
                return ResourceManager.GetString("DrivePowerMismatchMajorMinor", resourceCulture);
            }
        }

        internal static string DriveUserFirmwareCannotBeUpdated
        {
            get
            {
                return ResourceManager.GetString("DriveUserFirmwareCannotBeUpdated", resourceCulture);
            }
        }

        /// <summary>
        /// The result is an ordinary string with no formatting applied by this class.
        /// </summary>
        internal static string DriveVersionTooOld
        {
            get
            {
                return ResourceManager.GetString("DriveVersionTooOld", resourceCulture);
            }
        }

        internal static string EarlyPowerFirmware
        {
            get
            {
                return ResourceManager.GetString("EarlyPowerFirmware", resourceCulture);
            }
        }

        internal static string ElevatorDriveFirmware
        {
            get
            {
                return ResourceManager.GetString("ElevatorDriveFirmware", resourceCulture);
            }
        }

        /// <summary>
        /// A generic key like this can be looked up from anywhere in the assembly through SR. It
        /// always resolves against the same SR resources.
        /// </summary>
        internal static string Error
        {
            get
            {
                return ResourceManager.GetString("Error", resourceCulture);
            }
        }

        internal static string EthernetApplicationImage
        {
            get
            {
                return ResourceManager.GetString("EthernetApplicationImage", resourceCulture);
            }
        }

        /// <summary>
        /// Looked up under resourceCulture. If that is null, the thread's UI culture decides the
        /// language.
        /// </summary>
        internal static string EthernetWarning
        {
            get
            {
                return ResourceManager.GetString("EthernetWarning", resourceCulture);
            }
        }

        /// <summary>
        /// Long keys like this are compared character for character. A typo in the resources file
        /// makes this property return null.
        /// </summary>
        internal static string ExtractedFirmwareFileCouldNotBeFound
        {
            get
            {
                return ResourceManager.GetString("ExtractedFirmwareFileCouldNotBeFound", resourceCulture);
            }
        }

        internal static string FailedToConnectToDrive
        {
            get
            {
                return ResourceManager.GetString("FailedToConnectToDrive", resourceCulture);
            }
        }

        /// <summary>
        /// Spelling in keys is not corrected or normalised. The literal here must match the entry
        /// exactly, including its plural form.
        /// </summary>
        internal static string FailedToDownloadRatingTables
        {
            get
            {
                return ResourceManager.GetString("FailedToDownloadRatingTables", resourceCulture);
            }
        }

        internal static string FailedToStartBootloaderMode
        {
            get
            {
                return ResourceManager.GetString("FailedToStartBootloaderMode", resourceCulture);
            }
        }

        /// <summary>
        /// The text is fetched on each access, so a program that switches Culture at runtime shows
        /// the new language on the next read.
        /// </summary>
        internal static string FileTransferFailed
        {
            get
            {
                return ResourceManager.GetString("FileTransferFailed", resourceCulture);
            }
        }

        internal static string FinalFirmware
        {
            get
            {
                return ResourceManager.GetString("FinalFirmware", resourceCulture);
            }
        }

        internal static string Firmware
        {
            get
            {
                return ResourceManager.GetString("Firmware", resourceCulture);
            }
        }

        /// <summary>
        /// FirmwareCommunicationFailMessage, FirmwareCommunicationFailMessage1 and
        /// FirmwareCommunicationFailMessage2 are three keys. The trailing digits are part of each
        /// name, not an index into one entry.
        /// </summary>
        internal static string FirmwareCommunicationFailMessage
        {
            get
            {
                return ResourceManager.GetString("FirmwareCommunicationFailMessage", resourceCulture);
            }
        }

        internal static string FirmwareCommunicationFailMessage1
        {
            get
            {
                return ResourceManager.GetString("FirmwareCommunicationFailMessage1", resourceCulture);
            }
        }

        internal static string FirmwareCommunicationFailMessage2
        {
            get
            {
                return ResourceManager.GetString("FirmwareCommunicationFailMessage2", resourceCulture);
            }
        }

        /// <summary>
        /// Note the plural Communications in this key against the singular in the Message keys
        /// above. The lookup needs each spelling exactly as written.
        /// </summary>
        internal static string FirmwareCommunicationsFailTitle
        {
            get
            {
                return ResourceManager.GetString("FirmwareCommunicationsFailTitle", resourceCulture);
            }
        }

        /// <summary>
        /// The FirmwareIncompatible keys from here on are separate entries. A missing one returns
        /// null without affecting the others.
        /// </summary>
        internal static string FirmwareIncompatibleMultipleDerivatives
        {
            get
            {
                return ResourceManager.GetString("FirmwareIncompatibleMultipleDerivatives", resourceCulture);
            }
        }

        internal static string FirmwareIncompatibleNoDerivative
        {
            get
            {
                return ResourceManager.GetString("FirmwareIncompatibleNoDerivative", resourceCulture);
            }
        }

        internal static string FirmwareIncompatibleNoImage
        {
            get
            {
                return ResourceManager.GetString("FirmwareIncompatibleNoImage", resourceCulture);
            }
        }

        internal static string FirmwareIncompatibleWithDriveType
        {
            get
            {
                return ResourceManager.GetString("FirmwareIncompatibleWithDriveType", resourceCulture);
            }
        }

        internal static string FirmwareIncompatibleWithHardware
        {
            get
            {
                return ResourceManager.GetString("FirmwareIncompatibleWithHardware", resourceCulture);
            }
        }

        internal static string FirmwareIncompatibleWithProcessor
        {
            get
            {
                return ResourceManager.GetString("FirmwareIncompatibleWithProcessor", resourceCulture);
            }
        }

        /// <summary>
        /// Each getter depends only on its own key and the shared culture. No property reads
        /// another.
        /// </summary>
        internal static string FirmwarePackageFile
        {
            get
            {
                return ResourceManager.GetString("FirmwarePackageFile", resourceCulture);
            }
        }

        internal static string FirmwareProgramming
        {
            get
            {
                return ResourceManager.GetString("FirmwareProgramming", resourceCulture);
            }
        }

        /// <summary>
        /// The trailing 2 makes this a distinct key from FirmwareProgramming, looked up separately.
        /// </summary>
        internal static string FirmwareProgramming2
        {
            get
            {
                return ResourceManager.GetString("FirmwareProgramming2", resourceCulture);
            }
        }

        internal static string FirmwareProgrammingIsInOperation
        {
            get
            {
                return ResourceManager.GetString("FirmwareProgrammingIsInOperation", resourceCulture);
            }
        }

        internal static string FirmwareTransfer
        {
            get
            {
                return ResourceManager.GetString("FirmwareTransfer", resourceCulture);
            }
        }

        /// <summary>
        /// The _Title and _ToolTip suffixes are plain parts of the keys. The lookup attaches no
        /// meaning to them.
        /// </summary>
        internal static string FirmwareTransferCommand_Title
        {
            get
            {
                return ResourceManager.GetString("FirmwareTransferCommand_Title", resourceCulture);
            }
        }

        internal static string FirmwareTransferCommand_ToolTip
        {
            get
            {
                return ResourceManager.GetString("FirmwareTransferCommand_ToolTip", resourceCulture);
            }
        }

        /// <summary>
        /// Resolved against the shared culture like every other string here. It therefore changes
        /// language together with all the others.
        /// </summary>
        internal static string FirmwareTransferCommsLoss
        {
            get
            {
                return ResourceManager.GetString("FirmwareTransferCommsLoss", resourceCulture);
            }
        }

        internal static string FirmwareTransferPermitted
        {
            get
            {
                return ResourceManager.GetString("FirmwareTransferPermitted", resourceCulture);
            }
        }

        /// <summary>
        /// This long key is one literal. It must match the stored entry exactly, underscores
        /// included.
        /// </summary>
        internal static string FirmwareTransferView_ConnectionFileTransferCompleted_Download_to_drive_complete
        {
            get
            {
                return ResourceManager.GetString("FirmwareTransferView_ConnectionFileTransferCompleted_Download_to_drive_complete", resourceCulture);
            }
        }

        internal static string FirmwareTransferView_ConnectionParameterFileRestoreProgressFinished_Establishing_connection_to_drive
        {
            get
            {
                // The two literals are joined at compile time into one constant. The key GetString
                // receives is the full joined text, which equals the property name, and the split
                // point has no effect.
                return ResourceManager.GetString("FirmwareTransferView_ConnectionParameterFileRestoreProgressFinished_Establishing_connection" +
                        "_to_drive", resourceCulture);
            }
        }

        internal static string FirmwareTransferView_ConnectionParameterFileRestoreProgressFinished_Reconnecting_to_drive
        {
            get
            {
                // Unlike its two neighbours, this key fits in a single literal. The resulting
                // lookup works the same way.
                return ResourceManager.GetString("FirmwareTransferView_ConnectionParameterFileRestoreProgressFinished_Reconnecting_to_drive", resourceCulture);
            }
        }

        internal static string FirmwareTransferView_ConnectionParameterFileRestoreProgressFinished_Resetting_drive_communications
        {
            get
            {
                // The break falls inside a word, commun plus ications, but the compile-time join
                // restores Resetting_drive_communications. The key matches the property name
                // exactly.
                return ResourceManager.GetString("FirmwareTransferView_ConnectionParameterFileRestoreProgressFinished_Resetting_drive_commun" +
                        "ications", resourceCulture);
            }
        }

        internal static string FirmwareTransferView_RestoreParameters_Restoring_parameters
        {
            get
            {
                // Fetched from the same resource set as the other FirmwareTransferView keys, using
                // the shared culture.
                return ResourceManager.GetString("FirmwareTransferView_RestoreParameters_Restoring_parameters", resourceCulture);
            }
        }

        internal static string FirmwareUpdateNotAllowedViaOption
        {
            get
            {
                return ResourceManager.GetString("FirmwareUpdateNotAllowedViaOption", resourceCulture);
            }
        }

        /// <summary>
        /// Capital letters in FPGA are significant to the case-sensitive lookup.
        /// </summary>
        internal static string FPGAFirmware
        {
            get
            {
                return ResourceManager.GetString("FPGAFirmware", resourceCulture);
            }
        }

        /// <summary>
        /// The key is used exactly as spelled. Any change to the stored entry's name makes this
        /// return null.
        /// </summary>
        internal static string FWTransferOlyWithOptModuleWarning
        {
            get
            {
                return ResourceManager.GetString("FWTransferOlyWithOptModuleWarning", resourceCulture);
            }
        }

        internal static string GettingDefaultSettings
        {
            get
            {
                return ResourceManager.GetString("GettingDefaultSettings", resourceCulture);
            }
        }

        /// <summary>
        /// HeliumPowerFirmware and HeliumUserFirmware are separate keys, each translated on its
        /// own.
        /// </summary>
        internal static string HeliumPowerFirmware
        {
            get
            {
                return ResourceManager.GetString("HeliumPowerFirmware", resourceCulture);
            }
        }

        internal static string HeliumUserFirmware
        {
            get
            {
                return ResourceManager.GetString("HeliumUserFirmware", resourceCulture);
            }
        }

        internal static string HSNotUpdatable
        {
            get
            {
                return ResourceManager.GetString("HSNotUpdatable", resourceCulture);
            }
        }

        internal static string HvacDriveFirmware
        {
            get
            {
                return ResourceManager.GetString("HvacDriveFirmware", resourceCulture);
            }
        }

        internal static string HWV2DriveFirmware
        {
            get
            {
                return ResourceManager.GetString("HWV2DriveFirmware", resourceCulture);
            }
        }

        /// <summary>
        /// A missing satellite assembly is not an error. The lookup falls back to neutral text for
        /// this key.
        /// </summary>
        internal static string IncompatibleBaudRate
        {
            get
            {
                return ResourceManager.GetString("IncompatibleBaudRate", resourceCulture);
            }
        }

        internal static string InvalidFileForDrive
        {
            get
            {
                return ResourceManager.GetString("InvalidFileForDrive", resourceCulture);
            }
        }

        /// <summary>
        /// Returned as stored. The class does not validate or inspect the text in any way.
        /// </summary>
        internal static string InvalidFormatOfPackageFile
        {
            get
            {
                return ResourceManager.GetString("InvalidFormatOfPackageFile", resourceCulture);
            }
        }

        internal static string InvalidPowerFirmware
        {
            get
            {
                return ResourceManager.GetString("InvalidPowerFirmware", resourceCulture);
            }
        }

        /// <summary>
        /// IpAddressFormat and RtuAddressFormat further down are returned raw. Any substitution of
        /// values into them happens outside this class.
        /// </summary>
        internal static string IpAddressFormat
        {
            get
            {
                return ResourceManager.GetString("IpAddressFormat", resourceCulture);
            }
        }

        internal static string KBGPowerFirmware
        {
            get
            {
                return ResourceManager.GetString("KBGPowerFirmware", resourceCulture);
            }
        }

        internal static string KBGStdDriveFirmware
        {
            get
            {
                return ResourceManager.GetString("KBGStdDriveFirmware", resourceCulture);
            }
        }

        /// <summary>
        /// Mixed-case segments such as Ki and Msg are matched as written by the case-sensitive
        /// lookup.
        /// </summary>
        internal static string Ki485WarningMsg
        {
            get
            {
                return ResourceManager.GetString("Ki485WarningMsg", resourceCulture);
            }
        }

        /// <summary>
        /// The digits and capitals in this key are matched literally. The class itself attaches no
        /// meaning to the name.
        /// </summary>
        internal static string MCi205OldFirmwareWarning
        {
            get
            {
                return ResourceManager.GetString("MCi205OldFirmwareWarning", resourceCulture);
            }
        }

        internal static string MCiV1Image
        {
            get
            {
                return ResourceManager.GetString("MCiV1Image", resourceCulture);
            }
        }

        internal static string MCiV2Image
        {
            get
            {
                return ResourceManager.GetString("MCiV2Image", resourceCulture);
            }
        }

        /// <summary>
        /// Each read calls GetString, which in turn consults the cached resource sets of the
        /// manager built on first use.
        /// </summary>
        internal static string MismatchedFirmware
        {
            get
            {
                return ResourceManager.GetString("MismatchedFirmware", resourceCulture);
            }
        }

        internal static string NoEthernetOnDrive
        {
            get
            {
                return ResourceManager.GetString("NoEthernetOnDrive", resourceCulture);
            }
        }

        /// <summary>
        /// Like every getter here, this one returns null rather than throwing when the key exists
        /// in no culture.
        /// </summary>
        internal static string NoFileSelected
        {
            get
            {
                return ResourceManager.GetString("NoFileSelected", resourceCulture);
            }
        }

        /// <summary>
        /// NoMatch and NoMatchTitle are separate keys. A translated title does not imply a
        /// translated message, or the reverse.
        /// </summary>
        internal static string NoMatch
        {
            get
            {
                return ResourceManager.GetString("NoMatch", resourceCulture);
            }
        }

        internal static string NoMatchTitle
        {
            get
            {
                return ResourceManager.GetString("NoMatchTitle", resourceCulture);
            }
        }

        /// <summary>
        /// NoPowerModulesFound and NumberOfPowerModulesFound are distinct keys, each resolved on
        /// its own.
        /// </summary>
        internal static string NoPowerModulesFound
        {
            get
            {
                return ResourceManager.GetString("NoPowerModulesFound", resourceCulture);
            }
        }

        internal static string NoRatingsTablesAvailable
        {
            get
            {
                return ResourceManager.GetString("NoRatingsTablesAvailable", resourceCulture);
            }
        }

        internal static string NotRequired
        {
            get
            {
                return ResourceManager.GetString("NotRequired", resourceCulture);
            }
        }

        /// <summary>
        /// The text is returned unchanged. Any count shown alongside it has to be supplied by the
        /// caller.
        /// </summary>
        internal static string NumberOfPowerModulesFound
        {
            get
            {
                return ResourceManager.GetString("NumberOfPowerModulesFound", resourceCulture);
            }
        }

        /// <summary>
        /// The Olympian keys from here on are seven separate entries, each with its own fallback
        /// search.
        /// </summary>
        internal static string OlympianBaseDriveFirmware
        {
            get
            {
                return ResourceManager.GetString("OlympianBaseDriveFirmware", resourceCulture);
            }
        }

        /// <summary>
        /// Resolution order for this key is the chosen culture, then its parent cultures, then the
        /// neutral resources.
        /// </summary>
        internal static string OlympianBaudRateWarning
        {
            get
            {
                return ResourceManager.GetString("OlympianBaudRateWarning", resourceCulture);
            }
        }

        internal static string OlympianLFPowerFirmware
        {
            get
            {
                return ResourceManager.GetString("OlympianLFPowerFirmware", resourceCulture);
            }
        }

        internal static string OlympianM400PowerFirmware
        {
            get
            {
                return ResourceManager.GetString("OlympianM400PowerFirmware", resourceCulture);
            }
        }

        internal static string OlympianPowerFirmware
        {
            get
            {
                return ResourceManager.GetString("OlympianPowerFirmware", resourceCulture);
            }
        }

        internal static string OlympianPremDriveFirmware
        {
            get
            {
                return ResourceManager.GetString("OlympianPremDriveFirmware", resourceCulture);
            }
        }

        internal static string OlympianStdDriveFirmware
        {
            get
            {
                return ResourceManager.GetString("OlympianStdDriveFirmware", resourceCulture);
            }
        }

        /// <summary>
        /// The read goes through the shared manager, so it uses the same culture as every other SR
        /// string at that moment.
        /// </summary>
        internal static string OpeningFirmwarePackage
        {
            get
            {
                return ResourceManager.GetString("OpeningFirmwarePackage", resourceCulture);
            }
        }

        internal static string ParameterFileBackupError
        {
            get
            {
                return ResourceManager.GetString("ParameterFileBackupError", resourceCulture);
            }
        }

        internal static string ParameterRestoreTargetedOfflineProject
        {
            get
            {
                return ResourceManager.GetString("ParameterRestoreTargetedOfflineProject", resourceCulture);
            }
        }

        /// <summary>
        /// PostDownloadDelay, PostPowerDownload and PostUserDownload share a prefix only. The
        /// lookup treats them as unrelated keys.
        /// </summary>
        internal static string PostDownloadDelay
        {
            get
            {
                return ResourceManager.GetString("PostDownloadDelay", resourceCulture);
            }
        }

        internal static string PostPowerDownload
        {
            get
            {
                return ResourceManager.GetString("PostPowerDownload", resourceCulture);
            }
        }

        internal static string PostUserDownload
        {
            get
            {
                return ResourceManager.GetString("PostUserDownload", resourceCulture);
            }
        }

        /// <summary>
        /// Fetched on demand. A caller that keeps the result will not see a later change of
        /// Culture.
        /// </summary>
        internal static string PowerCycleRequest
        {
            get
            {
                return ResourceManager.GetString("PowerCycleRequest", resourceCulture);
            }
        }

        /// <summary>
        /// Note the lower-case d in this key. The case-sensitive lookup would miss an entry stored
        /// as PowerDrive.
        /// </summary>
        internal static string PowerdriveFirmware
        {
            get
            {
                return ResourceManager.GetString("PowerdriveFirmware", resourceCulture);
            }
        }

        /// <summary>
        /// The three PowerFirmwareNotCompatible keys differ only in their suffix. Reading the wrong
        /// property returns a different message without any error.
        /// </summary>
        internal static string PowerFirmwareNotCompatibleLaterEqAndEarlierThan
        {
            get
            {
                return ResourceManager.GetString("PowerFirmwareNotCompatibleLaterEqAndEarlierThan", resourceCulture);
            }
        }

        internal static string PowerFirmwareNotCompatibleLaterEqThan
        {
            get
            {
                return ResourceManager.GetString("PowerFirmwareNotCompatibleLaterEqThan", resourceCulture);
            }
        }

        internal static string PowerFirmwareNotCompatibleLaterThan
        {
            get
            {
                return ResourceManager.GetString("PowerFirmwareNotCompatibleLaterThan", resourceCulture);
            }
        }

        /// <summary>
        /// Separate from DriveFwInvalid above. Each key must have its own entry.
        /// </summary>
        internal static string PowerFwInvalid
        {
            get
            {
                return ResourceManager.GetString("PowerFwInvalid", resourceCulture);
            }
        }

        /// <summary>
        /// Returns the stored text as is. Any version value shown with it must be supplied by the
        /// caller.
        /// </summary>
        internal static string PowerFwSpecificVersion
        {
            get
            {
                return ResourceManager.GetString("PowerFwSpecificVersion", resourceCulture);
            }
        }

        internal static string PowerRequired
        {
            get
            {
                return ResourceManager.GetString("PowerRequired", resourceCulture);
            }
        }

        internal static string PowerTable
        {
            get
            {
                return ResourceManager.GetString("PowerTable", resourceCulture);
            }
        }

        /// <summary>
        /// PowerVersionOrEarlier, PowerVersionOrLater and the matching UserVersion keys are four
        /// independent entries.
        /// </summary>
        internal static string PowerVersionOrEarlier
        {
            get
            {
                return ResourceManager.GetString("PowerVersionOrEarlier", resourceCulture);
            }
        }

        internal static string PowerVersionOrLater
        {
            get
            {
                return ResourceManager.GetString("PowerVersionOrLater", resourceCulture);
            }
        }

        /// <summary>
        /// The class does no substitution, so any placeholders in this text are passed on
        /// unchanged.
        /// </summary>
        internal static string ProgrammingTimeMessage
        {
            get
            {
                return ResourceManager.GetString("ProgrammingTimeMessage", resourceCulture);
            }
        }

        internal static string Progress
        {
            get
            {
                return ResourceManager.GetString("Progress", resourceCulture);
            }
        }

        /// <summary>
        /// The ReadingDriveRating and ReadingRatingTableFiles keys differ in most of their letters
        /// but use the same lookup path.
        /// </summary>
        internal static string ReadingDriveRating
        {
            get
            {
                return ResourceManager.GetString("ReadingDriveRating", resourceCulture);
            }
        }

        internal static string ReadingRatingTableFiles
        {
            get
            {
                return ResourceManager.GetString("ReadingRatingTableFiles", resourceCulture);
            }
        }

        /// <summary>
        /// Each property read performs its own lookup. Reading this text before any other SR member
        /// also builds the manager.
        /// </summary>
        internal static string RequestingBootloaderMode
        {
            get
            {
                return ResourceManager.GetString("RequestingBootloaderMode", resourceCulture);
            }
        }

        /// <summary>
        /// The RestoreAborted, RestoreComplete and RestoreFailedSave keys are independent entries.
        /// </summary>
        internal static string RestoreAborted
        {
            get
            {
                return ResourceManager.GetString("RestoreAborted", resourceCulture);
            }
        }

        internal static string RestoreComplete
        {
            get
            {
                return ResourceManager.GetString("RestoreComplete", resourceCulture);
            }
        }

        internal static string RestoreFailedSave
        {
            get
            {
                return ResourceManager.GetString("RestoreFailedSave", resourceCulture);
            }
        }

        /// <summary>
        /// Like IpAddressFormat above, the value comes back raw from the resources.
        /// </summary>
        internal static string RtuAddressFormat
        {
            get
            {
                return ResourceManager.GetString("RtuAddressFormat", resourceCulture);
            }
        }

        /// <summary>
        /// SafetyFirmwareWarning and SafetyFW are different keys despite the shared prefix.
        /// </summary>
        internal static string SafetyFirmwareWarning
        {
            get
            {
                return ResourceManager.GetString("SafetyFirmwareWarning", resourceCulture);
            }
        }

        internal static string SafetyFW
        {
            get
            {
                return ResourceManager.GetString("SafetyFW", resourceCulture);
            }
        }

        internal static string SafetyModuleIdentified
        {
            get
            {
                return ResourceManager.GetString("SafetyModuleIdentified", resourceCulture);
            }
        }

        /// <summary>
        /// SafetyModuleNotOperatingMode contains SafetyModuleOperatingMode's words plus Not. The
        /// whole-key match keeps the two apart.
        /// </summary>
        internal static string SafetyModuleNotOperatingMode
        {
            get
            {
                return ResourceManager.GetString("SafetyModuleNotOperatingMode", resourceCulture);
            }
        }

        internal static string SafetyModuleOperatingMode
        {
            get
            {
                return ResourceManager.GetString("SafetyModuleOperatingMode", resourceCulture);
            }
        }

        /// <summary>
        /// The three SafetyPublicKey keys are separate entries. Each falls back to neutral text
        /// independently.
        /// </summary>
        internal static string SafetyPublicKeyMismatch
        {
            get
            {
                return ResourceManager.GetString("SafetyPublicKeyMismatch", resourceCulture);
            }
        }

        internal static string SafetyPublicKeyMissingInFile
        {
            get
            {
                return ResourceManager.GetString("SafetyPublicKeyMissingInFile", resourceCulture);
            }
        }

        internal static string SafetyPublicKeyMissingInModule
        {
            get
            {
                return ResourceManager.GetString("SafetyPublicKeyMissingInModule", resourceCulture);
            }
        }

        internal static string SaveComplete
        {
            get
            {
                return ResourceManager.GetString("SaveComplete", resourceCulture);
            }
        }

        /// <summary>
        /// Resolved against resourceCulture, or against the thread's UI culture while that is null.
        /// </summary>
        internal static string SelectFirmwareFile
        {
            get
            {
                return ResourceManager.GetString("SelectFirmwareFile", resourceCulture);
            }
        }

        internal static string SerialLatencyResolution
        {
            get
            {
                return ResourceManager.GetString("SerialLatencyResolution", resourceCulture);
            }
        }

        /// <summary>
        /// SerialLatencyWarning and SerialLatencyResolution are separate keys. Either can be
        /// missing while the other resolves.
        /// </summary>
        internal static string SerialLatencyWarning
        {
            get
            {
                return ResourceManager.GetString("SerialLatencyWarning", resourceCulture);
            }
        }

        internal static string SeriousIssueCloseTool
        {
            get
            {
                return ResourceManager.GetString("SeriousIssueCloseTool", resourceCulture);
            }
        }

        /// <summary>
        /// The underscores and capitals in SI_DeviceNet_BootloaderCheck must match the stored key
        /// exactly.
        /// </summary>
        internal static string SI_DeviceNet_BootloaderCheck
        {
            get
            {
                return ResourceManager.GetString("SI_DeviceNet_BootloaderCheck", resourceCulture);
            }
        }

        /// <summary>
        /// SiBACnetIPFirmware starts with Si while SICanOpenFW below starts with SI. The
        /// case-sensitive lookup needs each prefix exactly as written.
        /// </summary>
        internal static string SiBACnetIPFirmware
        {
            get
            {
                return ResourceManager.GetString("SiBACnetIPFirmware", resourceCulture);
            }
        }

        internal static string SICanOpenFW
        {
            get
            {
                return ResourceManager.GetString("SICanOpenFW", resourceCulture);
            }
        }

        internal static string SIDeviceNetFW
        {
            get
            {
                return ResourceManager.GetString("SIDeviceNetFW", resourceCulture);
            }
        }

        internal static string SIEncoderFW
        {
            get
            {
                return ResourceManager.GetString("SIEncoderFW", resourceCulture);
            }
        }

        /// <summary>
        /// SiEncoderWarning and SIEncoderFW differ in the case of their prefix as well as their
        /// ending. Both keys are matched literally.
        /// </summary>
        internal static string SiEncoderWarning
        {
            get
            {
                return ResourceManager.GetString("SiEncoderWarning", resourceCulture);
            }
        }

        internal static string SIEtherCatFW
        {
            get
            {
                return ResourceManager.GetString("SIEtherCatFW", resourceCulture);
            }
        }

        internal static string SIEthernetFirmware
        {
            get
            {
                return ResourceManager.GetString("SIEthernetFirmware", resourceCulture);
            }
        }

        internal static string SIInterbusFW
        {
            get
            {
                return ResourceManager.GetString("SIInterbusFW", resourceCulture);
            }
        }

        /// <summary>
        /// SIIO24PlusFirmware and SIIOPlusFW are separate keys. The digits are part of the first
        /// name only.
        /// </summary>
        internal static string SIIO24PlusFirmware
        {
            get
            {
                return ResourceManager.GetString("SIIO24PlusFirmware", resourceCulture);
            }
        }

        internal static string SIIOPlusFW
        {
            get
            {
                return ResourceManager.GetString("SIIOPlusFW", resourceCulture);
            }
        }

        internal static string SIIOV2FW
        {
            get
            {
                return ResourceManager.GetString("SIIOV2FW", resourceCulture);
            }
        }

        /// <summary>
        /// SIPowerlinkFPGAFW and SIPowerlinkFW are whole, distinct keys. The shorter is not a
        /// fallback for the longer.
        /// </summary>
        internal static string SIPowerlinkFPGAFW
        {
            get
            {
                return ResourceManager.GetString("SIPowerlinkFPGAFW", resourceCulture);
            }
        }

        internal static string SIPowerlinkFW
        {
            get
            {
                return ResourceManager.GetString("SIPowerlinkFW", resourceCulture);
            }
        }

        internal static string SIProfibusFW
        {
            get
            {
                return ResourceManager.GetString("SIProfibusFW", resourceCulture);
            }
        }

        internal static string SIProfiNetFW
        {
            get
            {
                return ResourceManager.GetString("SIProfiNetFW", resourceCulture);
            }
        }

        internal static string SIUniEncoderFW
        {
            get
            {
                return ResourceManager.GetString("SIUniEncoderFW", resourceCulture);
            }
        }

        /// <summary>
        /// SIVaranFPGAFW and SIVARANFW spell the same letters in different case. Both literals must
        /// keep their exact capitals to find their entries.
        /// </summary>
        internal static string SIVaranFPGAFW
        {
            get
            {
                return ResourceManager.GetString("SIVaranFPGAFW", resourceCulture);
            }
        }

        internal static string SIVARANFW
        {
            get
            {
                return ResourceManager.GetString("SIVARANFW", resourceCulture);
            }
        }

        /// <summary>
        /// The five Starting keys from here on are independent entries, each resolved through the
        /// shared culture.
        /// </summary>
        internal static string StartingDerivativeImageDownload
        {
            get
            {
                return ResourceManager.GetString("StartingDerivativeImageDownload", resourceCulture);
            }
        }

        internal static string StartingDriveFirmwareDownload
        {
            get
            {
                return ResourceManager.GetString("StartingDriveFirmwareDownload", resourceCulture);
            }
        }

        internal static string StartingOptionFirmwareDownload
        {
            get
            {
                return ResourceManager.GetString("StartingOptionFirmwareDownload", resourceCulture);
            }
        }

        internal static string StartingPowerFirmwareDownload
        {
            get
            {
                return ResourceManager.GetString("StartingPowerFirmwareDownload", resourceCulture);
            }
        }

        internal static string StartingUserProgramDownload
        {
            get
            {
                return ResourceManager.GetString("StartingUserProgramDownload", resourceCulture);
            }
        }

        /// <summary>
        /// The text is returned unformatted. Any baud rate shown with it must be supplied by the
        /// caller.
        /// </summary>
        internal static string SupportedBaudRateError
        {
            get
            {
                return ResourceManager.GetString("SupportedBaudRateError", resourceCulture);
            }
        }

        internal static string TempDriveDisable
        {
            get
            {
                return ResourceManager.GetString("TempDriveDisable", resourceCulture);
            }
        }

        internal static string TransferringDerivativeImage
        {
            get
            {
                return ResourceManager.GetString("TransferringDerivativeImage", resourceCulture);
            }
        }

        /// <summary>
        /// UnidriveMDriveFirmware and UnidriveMHWv2DriveFirmware are separate keys. Note the
        /// lower-case v in HWv2, against HWV2DriveFirmware earlier in the class.
        /// </summary>
        internal static string UnidriveMDriveFirmware
        {
            get
            {
                return ResourceManager.GetString("UnidriveMDriveFirmware", resourceCulture);
            }
        }

        internal static string UnidriveMHWv2DriveFirmware
        {
            get
            {
                return ResourceManager.GetString("UnidriveMHWv2DriveFirmware", resourceCulture);
            }
        }

        /// <summary>
        /// Unknown, UnknownFileType and UnknownFirmware share a prefix, but lookups compare whole
        /// keys, so each needs its own entry.
        /// </summary>
        internal static string Unknown
        {
            get
            {
                return ResourceManager.GetString("Unknown", resourceCulture);
            }
        }

        internal static string UnknownFileType
        {
            get
            {
                return ResourceManager.GetString("UnknownFileType", resourceCulture);
            }
        }

        internal static string UnknownFirmware
        {
            get
            {
                return ResourceManager.GetString("UnknownFirmware", resourceCulture);
            }
        }

        /// <summary>
        /// Looked up on each read like every property here. No text is stored in the class itself.
        /// </summary>
        internal static string UpdateEtherCATConfigMessage
        {
            get
            {
                return ResourceManager.GetString("UpdateEtherCATConfigMessage", resourceCulture);
            }
        }

        internal static string UpdateViaSelfEtherCAT
        {
            get
            {
                return ResourceManager.GetString("UpdateViaSelfEtherCAT", resourceCulture);
            }
        }

        /// <summary>
        /// UpdateViaSelfSiEtherCAT uses Si, while UpdateViaSelfSIEthernet and
        /// UpdateViaSelfSIProfinet use SI. Each literal must match its entry's exact casing.
        /// </summary>
        internal static string UpdateViaSelfSiEtherCAT
        {
            get
            {
                return ResourceManager.GetString("UpdateViaSelfSiEtherCAT", resourceCulture);
            }
        }

        internal static string UpdateViaSelfSIEthernet
        {
            get
            {
                return ResourceManager.GetString("UpdateViaSelfSIEthernet", resourceCulture);
            }
        }

        internal static string UpdateViaSelfSIProfinet
        {
            get
            {
                return ResourceManager.GetString("UpdateViaSelfSIProfinet", resourceCulture);
            }
        }

        /// <summary>
        /// UserDownloadDelay and PostDownloadDelay are independent entries with no link between
        /// them.
        /// </summary>
        internal static string UserDownloadDelay
        {
            get
            {
                return ResourceManager.GetString("UserDownloadDelay", resourceCulture);
            }
        }

        internal static string UserVersionOrEarlier
        {
            get
            {
                return ResourceManager.GetString("UserVersionOrEarlier", resourceCulture);
            }
        }

        internal static string UserVersionOrLater
        {
            get
            {
                return ResourceManager.GetString("UserVersionOrLater", resourceCulture);
            }
        }

        /// <summary>
        /// VersionDownloadError and VersionMismatch resolve separately. A missing entry for one
        /// returns null only for that property.
        /// </summary>
        internal static string VersionDownloadError
        {
            get
            {
                return ResourceManager.GetString("VersionDownloadError", resourceCulture);
            }
        }

        internal static string VersionMismatch
        {
            get
            {
                return ResourceManager.GetString("VersionMismatch", resourceCulture);
            }
        }

        /// <summary>
        /// WaitForOlympianTransferCompletion extends WaitForTransferCompletion by one word. The
        /// whole-key match keeps them distinct.
        /// </summary>
        internal static string WaitForOlympianTransferCompletion
        {
            get
            {
                return ResourceManager.GetString("WaitForOlympianTransferCompletion", resourceCulture);
            }
        }

        internal static string WaitForTransferCompletion
        {
            get
            {
                return ResourceManager.GetString("WaitForTransferCompletion", resourceCulture);
            }
        }

        /// <summary>
        /// This key uses lower-case words joined by underscores. Case and underscores must match
        /// the entry exactly.
        /// </summary>
        internal static string Waiting_for_drive
        {
            get
            {
                return ResourceManager.GetString("Waiting_for_drive", resourceCulture);
            }
        }

        internal static string Waiting_for_drive_option_slots
        {
            get
            {
                return ResourceManager.GetString("Waiting_for_drive_option_slots", resourceCulture);
            }
        }

        /// <summary>
        /// The capitals in EEPROM are part of the case-sensitive key.
        /// </summary>
        internal static string WaitingForEEPROMSave
        {
            get
            {
                return ResourceManager.GetString("WaitingForEEPROMSave", resourceCulture);
            }
        }

        /// <summary>
        /// This is the last property. It follows the same pattern, with lookup under the shared
        /// culture and a null result when the key exists in no culture.
        /// </summary>
        internal static string Warning
        {
            get
            {
                return ResourceManager.GetString("Warning", resourceCulture);
            }
        }
    }
}
