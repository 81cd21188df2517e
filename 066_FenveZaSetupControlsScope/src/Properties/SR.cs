/*
 * Gives typed static access to the scope assembly's localized strings. Each property fetches one
 * entry, keyed by the property's own name, from a ResourceManager created on first use over the
 * embedded resource set named after this class. Lookups use the Culture override when one is set
 * and otherwise leave the choice to the ResourceManager. Nothing is cached per string, so every
 * read performs a fresh lookup.
 */
namespace FenveZa.Setup.Controls.Scope.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc. Public: the drive setup workspace
    ///   (FenveZa.Setup.Workspaces.DriveSetup) reads the scope's texts too.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class SR {
        
        /// <summary>
        /// Built on the first ResourceManager read and reused for every lookup after that.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;
        
        /// <summary>
        /// Null by default, which makes GetString use the current thread's UI culture.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        /// <summary>
        /// Every member is static, so the constructor is internal and other assemblies cannot
        /// create an instance.
        /// </summary>
        internal SR() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                // There is no lock, so simultaneous first reads may each build a manager. The last
                // assignment is the one kept.
                if (object.ReferenceEquals(resourceMan, null)) {
                    // The base name has to match the embedded resource name, which is this class's
                    // namespace plus SR. The resources are read from the assembly that contains
                    // SR.
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("FenveZa.Setup.Controls.Scope.Properties.SR", typeof(SR).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        /// Looks up this key for resourceCulture. GetString returns null when neither that culture
        /// nor its fallbacks hold the key.
        /// </summary>
        public static string AMCNotSelectedWarningBase {
            get {
                return ResourceManager.GetString("AMCNotSelectedWarningBase", resourceCulture);
            }
        }
        
        /// <summary>
        /// Keyed by its own name, like every property here. A missing key gives null, not an
        /// exception.
        /// </summary>
        public static string AMCNotSelectedWarningEtherCAT {
            get {
                return ResourceManager.GetString("AMCNotSelectedWarningEtherCAT", resourceCulture);
            }
        }
        
        /// <summary>
        /// Resolved again on each read, so a new Culture takes effect on the next access.
        /// </summary>
        public static string ApplicationTab_Caption {
            get {
                return ResourceManager.GetString("ApplicationTab_Caption", resourceCulture);
            }
        }
        
        /// <summary>
        /// Uses the class-wide culture override rather than a per-call culture.
        /// </summary>
        public static string ApplicationTab_MotorDirection {
            get {
                return ResourceManager.GetString("ApplicationTab_MotorDirection", resourceCulture);
            }
        }
        
        /// <summary>
        /// The key must match the property name exactly. Renaming one without the other makes the
        /// lookup return null.
        /// </summary>
        public static string ApplicationTab_MotorDirection_Normal {
            get {
                return ResourceManager.GetString("ApplicationTab_MotorDirection_Normal", resourceCulture);
            }
        }
        
        /// <summary>
        /// Same lookup on the shared manager with resourceCulture.
        /// </summary>
        public static string ApplicationTab_MotorDirection_Reverse {
            get {
                return ResourceManager.GetString("ApplicationTab_MotorDirection_Reverse", resourceCulture);
            }
        }
        
        /// <summary>
        /// Falls back through the parent cultures to the neutral resources when the chosen culture
        /// lacks this key.
        /// </summary>
        public static string ApplicationTab_SetupGroup_Caption {
            get {
                return ResourceManager.GetString("ApplicationTab_SetupGroup_Caption", resourceCulture);
            }
        }
        
        /// <summary>
        /// The first property read, whichever it is, creates the ResourceManager.
        /// </summary>
        public static string ApplyQuietEnvironmentModel_Caption {
            get {
                return ResourceManager.GetString("ApplyQuietEnvironmentModel_Caption", resourceCulture);
            }
        }
        
        /// <summary>
        /// Goes through ResourceManager, so the lazily created manager is used here as well.
        /// </summary>
        public static string ApplyQuietEnvironmentModel_Question {
            get {
                return ResourceManager.GetString("ApplyQuietEnvironmentModel_Question", resourceCulture);
            }
        }
        
        /// <summary>
        /// Returns null if the key is missing, so callers that show this text receive null.
        /// </summary>
        public static string ClosingScopeInfoDialogContent {
            get {
                return ResourceManager.GetString("ClosingScopeInfoDialogContent", resourceCulture);
            }
        }
        
        /// <summary>
        /// Read on demand and never stored in a field of this class.
        /// </summary>
        public static string ClosingScopeInfoDialogTitle {
            get {
                return ResourceManager.GetString("ClosingScopeInfoDialogTitle", resourceCulture);
            }
        }
        
        /// <summary>
        /// Same keyed lookup. The key's digits are part of the name and are not parsed.
        /// </summary>
        public static string Compression16Bit {
            get {
                return ResourceManager.GetString("Compression16Bit", resourceCulture);
            }
        }
        
        /// <summary>
        /// Keyed "Compression8Bit", looked up in the same way as its 16-bit neighbour.
        /// </summary>
        public static string Compression8Bit {
            get {
                return ResourceManager.GetString("Compression8Bit", resourceCulture);
            }
        }
        
        /// <summary>
        /// Static, so the value is the same for every caller under the current culture.
        /// </summary>
        public static string CompressionHelp {
            get {
                return ResourceManager.GetString("CompressionHelp", resourceCulture);
            }
        }
        
        /// <summary>
        /// Looked up under the culture in effect at the moment of the read.
        /// </summary>
        public static string CurrentLoopMotorNoiseModel_Caption {
            get {
                return ResourceManager.GetString("CurrentLoopMotorNoiseModel_Caption", resourceCulture);
            }
        }
        
        /// <summary>
        /// The Every_ properties each read their own key and share no code besides the manager.
        /// </summary>
        public static string Every_10ms {
            get {
                return ResourceManager.GetString("Every_10ms", resourceCulture);
            }
        }
        
        /// <summary>
        /// Same lookup pattern as the other Every_ keys.
        /// </summary>
        public static string Every_1ms {
            get {
                return ResourceManager.GetString("Every_1ms", resourceCulture);
            }
        }
        
        /// <summary>
        /// Has no value of its own: the text comes only from the resources.
        /// </summary>
        public static string Every_20ms {
            get {
                return ResourceManager.GetString("Every_20ms", resourceCulture);
            }
        }
        
        /// <summary>
        /// Fetched per read. Changing Culture between reads can give different text.
        /// </summary>
        public static string Every_250us {
            get {
                return ResourceManager.GetString("Every_250us", resourceCulture);
            }
        }
        
        /// <summary>
        /// Keyed by the property name, as for the rest of the Every_ family.
        /// </summary>
        public static string Every_2ms {
            get {
                return ResourceManager.GetString("Every_2ms", resourceCulture);
            }
        }
        
        /// <summary>
        /// GetString with resourceCulture. A key missing from all cultures gives null.
        /// </summary>
        public static string Every_30ms {
            get {
                return ResourceManager.GetString("Every_30ms", resourceCulture);
            }
        }
        
        /// <summary>
        /// Falls back to the neutral resources for cultures that lack the key.
        /// </summary>
        public static string Every_40ms {
            get {
                return ResourceManager.GetString("Every_40ms", resourceCulture);
            }
        }
        
        /// <summary>
        /// Same single-call lookup, with no formatting applied to the result.
        /// </summary>
        public static string Every_4ms {
            get {
                return ResourceManager.GetString("Every_4ms", resourceCulture);
            }
        }
        
        /// <summary>
        /// The returned text is used exactly as stored in the resources.
        /// </summary>
        public static string Every_500us {
            get {
                return ResourceManager.GetString("Every_500us", resourceCulture);
            }
        }
        
        /// <summary>
        /// Keyed lookup. The property holds no cached copy.
        /// </summary>
        public static string Every_50ms {
            get {
                return ResourceManager.GetString("Every_50ms", resourceCulture);
            }
        }
        
        /// <summary>
        /// The last of the Every_ keys, read in the same way.
        /// </summary>
        public static string Every_5ms {
            get {
                return ResourceManager.GetString("Every_5ms", resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up "Export" under the current culture override.
        /// </summary>
        public static string Export {
            get {
                return ResourceManager.GetString("Export", resourceCulture);
            }
        }
        
        /// <summary>
        /// Separate key from Export, so the two texts are localized independently.
        /// </summary>
        public static string ExportToolTip {
            get {
                return ResourceManager.GetString("ExportToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        /// The numbered warning keys are separate entries, each looked up by its full name.
        /// </summary>
        public static string LimitedProtocolWarning1 {
            get {
                return ResourceManager.GetString("LimitedProtocolWarning1", resourceCulture);
            }
        }
        
        /// <summary>
        /// Independent of LimitedProtocolWarning1. Either one may be missing without affecting the
        /// other.
        /// </summary>
        public static string LimitedProtocolWarning2 {
            get {
                return ResourceManager.GetString("LimitedProtocolWarning2", resourceCulture);
            }
        }
        
        /// <summary>
        /// The key keeps the property name's exact casing, because resource lookups compare keys as
        /// given.
        /// </summary>
        public static string LowSpeedSensorLessModel_Caption {
            get {
                return ResourceManager.GetString("LowSpeedSensorLessModel_Caption", resourceCulture);
            }
        }
        
        /// <summary>
        /// Plain lookup. Nothing is appended or formatted here.
        /// </summary>
        public static string MotorNoiseTab_Caption {
            get {
                return ResourceManager.GetString("MotorNoiseTab_Caption", resourceCulture);
            }
        }
        
        /// <summary>
        /// Same keyed read through the shared manager.
        /// </summary>
        public static string MotorNoiseTab_GeneralMotorNoise {
            get {
                return ResourceManager.GetString("MotorNoiseTab_GeneralMotorNoise", resourceCulture);
            }
        }
        
        /// <summary>
        /// Keyed "None". The result is whatever the resources hold for that key under the current
        /// culture.
        /// </summary>
        public static string None {
            get {
                return ResourceManager.GetString("None", resourceCulture);
            }
        }
        
        /// <summary>
        /// The status keys that follow are each an independent lookup.
        /// </summary>
        public static string PerformanceTuningDriveDisabledStatus {
            get {
                return ResourceManager.GetString("PerformanceTuningDriveDisabledStatus", resourceCulture);
            }
        }
        
        /// <summary>
        /// Keyed by its own name. Returns null if the key is absent.
        /// </summary>
        public static string PerformanceTuningDriveTrippedStatus {
            get {
                return ResourceManager.GetString("PerformanceTuningDriveTrippedStatus", resourceCulture);
            }
        }
        
        /// <summary>
        /// Read fresh on each access through ResourceManager.
        /// </summary>
        public static string PerformanceTuningJogForwardStatus {
            get {
                return ResourceManager.GetString("PerformanceTuningJogForwardStatus", resourceCulture);
            }
        }
        
        /// <summary>
        /// Uses resourceCulture, or the UI culture while that is null.
        /// </summary>
        public static string PerformanceTuningJogReverseStatus {
            get {
                return ResourceManager.GetString("PerformanceTuningJogReverseStatus", resourceCulture);
            }
        }
        
        /// <summary>
        /// Same pattern, with no fallback text in code.
        /// </summary>
        public static string PerformanceTuningNoControlStatus {
            get {
                return ResourceManager.GetString("PerformanceTuningNoControlStatus", resourceCulture);
            }
        }
        
        /// <summary>
        /// Resolved through the culture fallback chain like the others.
        /// </summary>
        public static string PerformanceTuningRunForwardStatus {
            get {
                return ResourceManager.GetString("PerformanceTuningRunForwardStatus", resourceCulture);
            }
        }
        
        /// <summary>
        /// Independent entry. Localizing one status does not affect the rest.
        /// </summary>
        public static string PerformanceTuningRunReverseStatus {
            get {
                return ResourceManager.GetString("PerformanceTuningRunReverseStatus", resourceCulture);
            }
        }
        
        /// <summary>
        /// Same GetString call with the class culture.
        /// </summary>
        public static string PerformanceTuningStoppedStatus {
            get {
                return ResourceManager.GetString("PerformanceTuningStoppedStatus", resourceCulture);
            }
        }
        
        /// <summary>
        /// Last of the status keys, looked up in the same way.
        /// </summary>
        public static string PerformanceTuningStoppingStatus {
            get {
                return ResourceManager.GetString("PerformanceTuningStoppingStatus", resourceCulture);
            }
        }
        
        /// <summary>
        /// Help text keyed by its property name.
        /// </summary>
        public static string PointsPerChannelHelp {
            get {
                return ResourceManager.GetString("PointsPerChannelHelp", resourceCulture);
            }
        }
        
        /// <summary>
        /// The key includes the tab prefix exactly as the property name does.
        /// </summary>
        public static string ProfileSettingTab_ProfileSettings {
            get {
                return ResourceManager.GetString("ProfileSettingTab_ProfileSettings", resourceCulture);
            }
        }
        
        /// <summary>
        /// Another help entry, read on demand.
        /// </summary>
        public static string RecorderRateHelp {
            get {
                return ResourceManager.GetString("RecorderRateHelp", resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up "SaveAs" under the current culture.
        /// </summary>
        public static string SaveAs {
            get {
                return ResourceManager.GetString("SaveAs", resourceCulture);
            }
        }
        
        /// <summary>
        /// Separate from SaveAs and localized on its own.
        /// </summary>
        public static string SaveAsToolTip {
            get {
                return ResourceManager.GetString("SaveAsToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        /// The TestMoveController_ keys are each fetched separately.
        /// </summary>
        public static string TestMoveController_GoOnline {
            get {
                return ResourceManager.GetString("TestMoveController_GoOnline", resourceCulture);
            }
        }
        
        /// <summary>
        /// Same lookup. Null if the key is missing.
        /// </summary>
        public static string TestMoveController_JogBackwards {
            get {
                return ResourceManager.GetString("TestMoveController_JogBackwards", resourceCulture);
            }
        }
        
        /// <summary>
        /// Keyed by its full property name.
        /// </summary>
        public static string TestMoveController_JogForwards {
            get {
                return ResourceManager.GetString("TestMoveController_JogForwards", resourceCulture);
            }
        }
        
        /// <summary>
        /// Read through the shared, lazily created manager.
        /// </summary>
        public static string TestMoveController_RunBackwards {
            get {
                return ResourceManager.GetString("TestMoveController_RunBackwards", resourceCulture);
            }
        }
        
        /// <summary>
        /// Follows the culture fallback like the other keys.
        /// </summary>
        public static string TestMoveController_RunForwards {
            get {
                return ResourceManager.GetString("TestMoveController_RunForwards", resourceCulture);
            }
        }
        
        /// <summary>
        /// Same GetString call with resourceCulture.
        /// </summary>
        public static string TestMoveController_Stop {
            get {
                return ResourceManager.GetString("TestMoveController_Stop", resourceCulture);
            }
        }
        
        /// <summary>
        /// Plain keyed lookup, with no caching.
        /// </summary>
        public static string TuningTab_Caption {
            get {
                return ResourceManager.GetString("TuningTab_Caption", resourceCulture);
            }
        }
        
        /// <summary>
        /// Looks up "Uncompressed" under the current culture override.
        /// </summary>
        public static string Uncompressed {
            get {
                return ResourceManager.GetString("Uncompressed", resourceCulture);
            }
        }
        
        /// <summary>
        /// Same pattern as the other _Caption keys.
        /// </summary>
        public static string TuningSpeedLoopModel_Caption {
            get {
                return ResourceManager.GetString("TuningSpeedLoopModel_Caption", resourceCulture);
            }
        }
        
        /// <summary>
        /// Independent entry, read fresh each time.
        /// </summary>
        public static string TuningSpeedLoopModel_NoBandwidthSetup {
            get {
                return ResourceManager.GetString("TuningSpeedLoopModel_NoBandwidthSetup", resourceCulture);
            }
        }
        
        /// <summary>
        /// Keyed by its own name. Returns null when absent.
        /// </summary>
        public static string TuningSpeedLoopModel_NoMotorInertia {
            get {
                return ResourceManager.GetString("TuningSpeedLoopModel_NoMotorInertia", resourceCulture);
            }
        }
        
        /// <summary>
        /// The key is spelled exactly as the property name, and lookups must match that spelling.
        /// </summary>
        public static string TuningBandwithBlockedResolver_Title {
            get {
                return ResourceManager.GetString("TuningBandwithBlockedResolver_Title", resourceCulture);
            }
        }
        
        /// <summary>
        /// Same spelling rule: the key is the property name verbatim.
        /// </summary>
        public static string TuningBandwithBlockedResolver_MeasureInertia {
            get {
                return ResourceManager.GetString("TuningBandwithBlockedResolver_MeasureInertia", resourceCulture);
            }
        }
        
        /// <summary>
        /// Last entry. Like every property here, it reads its key through ResourceManager with
        /// resourceCulture.
        /// </summary>
        public static string TuningBandwithBlockedResolver_Close {
            get {
                return ResourceManager.GetString("TuningBandwithBlockedResolver_Close", resourceCulture);
            }
        }
    }
}
