namespace FenveZa.Virgo.Views.Options.SafetyViews.Strings {
    // Written for the build: the part had no SR designer; one property per key its callers use,
    // texts (SR.resx) made from the key names.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class SR {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal SR() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("FenveZa.Virgo.Views.Options.SafetyViews.Strings.SR", typeof(SR).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string ChangeLoginCommand_Title {
            get {
                return ResourceManager.GetString("ChangeLoginCommand_Title", resourceCulture);
            }
        }
        
        internal static string ChangeLoginCommand_Tooltip {
            get {
                return ResourceManager.GetString("ChangeLoginCommand_Tooltip", resourceCulture);
            }
        }
        
        internal static string ChangeLoginSubtitle {
            get {
                return ResourceManager.GetString("ChangeLoginSubtitle", resourceCulture);
            }
        }
        
        internal static string DatabaseIntegrityCheck_Failed {
            get {
                return ResourceManager.GetString("DatabaseIntegrityCheck_Failed", resourceCulture);
            }
        }
        
        internal static string DatabaseIntegrityCheck_FailedDescription {
            get {
                return ResourceManager.GetString("DatabaseIntegrityCheck_FailedDescription", resourceCulture);
            }
        }
        
        internal static string DeleteAllFunctionsConfirmation_Caption {
            get {
                return ResourceManager.GetString("DeleteAllFunctionsConfirmation_Caption", resourceCulture);
            }
        }
        
        internal static string DeleteAllFunctionsConfirmation_Message {
            get {
                return ResourceManager.GetString("DeleteAllFunctionsConfirmation_Message", resourceCulture);
            }
        }
        
        internal static string DeviceCompatibility_DriveFirmwareVersionInBlackList {
            get {
                return ResourceManager.GetString("DeviceCompatibility_DriveFirmwareVersionInBlackList", resourceCulture);
            }
        }
        
        internal static string DeviceCompatibility_DriveFirmwareVersionNotInWhiteList {
            get {
                return ResourceManager.GetString("DeviceCompatibility_DriveFirmwareVersionNotInWhiteList", resourceCulture);
            }
        }
        
        internal static string DeviceCompatibility_DriveHasAboveMaximumFirmwareVersion {
            get {
                return ResourceManager.GetString("DeviceCompatibility_DriveHasAboveMaximumFirmwareVersion", resourceCulture);
            }
        }
        
        internal static string DeviceCompatibility_DriveHasBelowMinimumFirmwareVersion {
            get {
                return ResourceManager.GetString("DeviceCompatibility_DriveHasBelowMinimumFirmwareVersion", resourceCulture);
            }
        }
        
        internal static string DeviceCompatibility_DriveHasUnknownFirmware {
            get {
                return ResourceManager.GetString("DeviceCompatibility_DriveHasUnknownFirmware", resourceCulture);
            }
        }
        
        internal static string DeviceCompatibility_DriveInvalid {
            get {
                return ResourceManager.GetString("DeviceCompatibility_DriveInvalid", resourceCulture);
            }
        }
        
        internal static string DeviceVerifier_CorrectRoundTripCode {
            get {
                return ResourceManager.GetString("DeviceVerifier_CorrectRoundTripCode", resourceCulture);
            }
        }
        
        internal static string DeviceVerifier_CorrectSerialNumber {
            get {
                return ResourceManager.GetString("DeviceVerifier_CorrectSerialNumber", resourceCulture);
            }
        }
        
        internal static string DeviceVerifier_WrongNumberOfDigits {
            get {
                return ResourceManager.GetString("DeviceVerifier_WrongNumberOfDigits", resourceCulture);
            }
        }
        
        internal static string DeviceVerifier_WrongSerialNumber {
            get {
                return ResourceManager.GetString("DeviceVerifier_WrongSerialNumber", resourceCulture);
            }
        }
        
        internal static string DiagnosticsDescription {
            get {
                return ResourceManager.GetString("DiagnosticsDescription", resourceCulture);
            }
        }
        
        internal static string DiagnosticsNode_Inputs {
            get {
                return ResourceManager.GetString("DiagnosticsNode_Inputs", resourceCulture);
            }
        }
        
        internal static string DiagnosticsNode_Outputs {
            get {
                return ResourceManager.GetString("DiagnosticsNode_Outputs", resourceCulture);
            }
        }
        
        internal static string DiagnosticsNode_System {
            get {
                return ResourceManager.GetString("DiagnosticsNode_System", resourceCulture);
            }
        }
        
        internal static string DiagnosticsTitle {
            get {
                return ResourceManager.GetString("DiagnosticsTitle", resourceCulture);
            }
        }
        
        internal static string Diagnostics_FailedToEnterTestMode {
            get {
                return ResourceManager.GetString("Diagnostics_FailedToEnterTestMode", resourceCulture);
            }
        }
        
        internal static string Diagnostics_NotEnteredTestMode {
            get {
                return ResourceManager.GetString("Diagnostics_NotEnteredTestMode", resourceCulture);
            }
        }
        
        internal static string Diagnostics_Off {
            get {
                return ResourceManager.GetString("Diagnostics_Off", resourceCulture);
            }
        }
        
        internal static string Diagnostics_On {
            get {
                return ResourceManager.GetString("Diagnostics_On", resourceCulture);
            }
        }
        
        internal static string Diagnostics_PleaseCheckTheConfiguration {
            get {
                return ResourceManager.GetString("Diagnostics_PleaseCheckTheConfiguration", resourceCulture);
            }
        }
        
        internal static string Diagnostics_Sbc_BrakeCooling {
            get {
                return ResourceManager.GetString("Diagnostics_Sbc_BrakeCooling", resourceCulture);
            }
        }
        
        internal static string Diagnostics_Sbc_BrakeLocked {
            get {
                return ResourceManager.GetString("Diagnostics_Sbc_BrakeLocked", resourceCulture);
            }
        }
        
        internal static string Diagnostics_Sbc_BrakeRelease {
            get {
                return ResourceManager.GetString("Diagnostics_Sbc_BrakeRelease", resourceCulture);
            }
        }
        
        internal static string Diagnostics_Sbc_Braking {
            get {
                return ResourceManager.GetString("Diagnostics_Sbc_Braking", resourceCulture);
            }
        }
        
        internal static string Diagnostics_Sbc_FeedbackFail {
            get {
                return ResourceManager.GetString("Diagnostics_Sbc_FeedbackFail", resourceCulture);
            }
        }
        
        internal static string Diagnostics_Sbc_Ready {
            get {
                return ResourceManager.GetString("Diagnostics_Sbc_Ready", resourceCulture);
            }
        }
        
        internal static string Diagnostics_Sbc_ResetErr {
            get {
                return ResourceManager.GetString("Diagnostics_Sbc_ResetErr", resourceCulture);
            }
        }
        
        internal static string Diagnostics_Sbc_StopFail {
            get {
                return ResourceManager.GetString("Diagnostics_Sbc_StopFail", resourceCulture);
            }
        }
        
        internal static string Diagnostics_Sbc_StopProblem {
            get {
                return ResourceManager.GetString("Diagnostics_Sbc_StopProblem", resourceCulture);
            }
        }
        
        internal static string Diagnostics_Sbc_Stopped {
            get {
                return ResourceManager.GetString("Diagnostics_Sbc_Stopped", resourceCulture);
            }
        }
        
        internal static string Diagnostics_Sbc_Stopping {
            get {
                return ResourceManager.GetString("Diagnostics_Sbc_Stopping", resourceCulture);
            }
        }
        
        internal static string Diagnostics_Sbc_WaitReset {
            get {
                return ResourceManager.GetString("Diagnostics_Sbc_WaitReset", resourceCulture);
            }
        }
        
        internal static string Diagnostics_Sdm_Datum {
            get {
                return ResourceManager.GetString("Diagnostics_Sdm_Datum", resourceCulture);
            }
        }
        
        internal static string Diagnostics_Sdm_DatumTimeout {
            get {
                return ResourceManager.GetString("Diagnostics_Sdm_DatumTimeout", resourceCulture);
            }
        }
        
        internal static string Diagnostics_Sdm_Datuming {
            get {
                return ResourceManager.GetString("Diagnostics_Sdm_Datuming", resourceCulture);
            }
        }
        
        internal static string Diagnostics_Sdm_GoLiveHigh {
            get {
                return ResourceManager.GetString("Diagnostics_Sdm_GoLiveHigh", resourceCulture);
            }
        }
        
        internal static string Diagnostics_Sdm_Ready {
            get {
                return ResourceManager.GetString("Diagnostics_Sdm_Ready", resourceCulture);
            }
        }
        
        internal static string Diagnostics_Sdm_Wait {
            get {
                return ResourceManager.GetString("Diagnostics_Sdm_Wait", resourceCulture);
            }
        }
        
        internal static string Diagnostics_Seqv_ActiveWait {
            get {
                return ResourceManager.GetString("Diagnostics_Seqv_ActiveWait", resourceCulture);
            }
        }
        
        internal static string Diagnostics_Seqv_DiscrepTimeout {
            get {
                return ResourceManager.GetString("Diagnostics_Seqv_DiscrepTimeout", resourceCulture);
            }
        }
        
        internal static string Diagnostics_Seqv_InputNotF {
            get {
                return ResourceManager.GetString("Diagnostics_Seqv_InputNotF", resourceCulture);
            }
        }
        
        internal static string Diagnostics_Seqv_MonitorAB {
            get {
                return ResourceManager.GetString("Diagnostics_Seqv_MonitorAB", resourceCulture);
            }
        }
        
        internal static string Diagnostics_Seqv_Operational {
            get {
                return ResourceManager.GetString("Diagnostics_Seqv_Operational", resourceCulture);
            }
        }
        
        internal static string Diagnostics_Seqv_Ready {
            get {
                return ResourceManager.GetString("Diagnostics_Seqv_Ready", resourceCulture);
            }
        }
        
        internal static string Diagnostics_Seqv_ResetErr {
            get {
                return ResourceManager.GetString("Diagnostics_Seqv_ResetErr", resourceCulture);
            }
        }
        
        internal static string Diagnostics_Seqv_ResetWait {
            get {
                return ResourceManager.GetString("Diagnostics_Seqv_ResetWait", resourceCulture);
            }
        }
        
        internal static string Diagnostics_Seqv_WaitA {
            get {
                return ResourceManager.GetString("Diagnostics_Seqv_WaitA", resourceCulture);
            }
        }
        
        internal static string Diagnostics_Seqv_WaitB {
            get {
                return ResourceManager.GetString("Diagnostics_Seqv_WaitB", resourceCulture);
            }
        }
        
        internal static string Diagnostics_Ses_DemandOutTrue {
            get {
                return ResourceManager.GetString("Diagnostics_Ses_DemandOutTrue", resourceCulture);
            }
        }
        
        internal static string Diagnostics_Ses_Ready {
            get {
                return ResourceManager.GetString("Diagnostics_Ses_Ready", resourceCulture);
            }
        }
        
        internal static string Diagnostics_Ses_ResetErrorFirst {
            get {
                return ResourceManager.GetString("Diagnostics_Ses_ResetErrorFirst", resourceCulture);
            }
        }
        
        internal static string Diagnostics_Ses_ResetErrorNormal {
            get {
                return ResourceManager.GetString("Diagnostics_Ses_ResetErrorNormal", resourceCulture);
            }
        }
        
        internal static string Diagnostics_Ses_WaitResetRisingEdgeFirst {
            get {
                return ResourceManager.GetString("Diagnostics_Ses_WaitResetRisingEdgeFirst", resourceCulture);
            }
        }
        
        internal static string Diagnostics_Ses_WaitSesFirst {
            get {
                return ResourceManager.GetString("Diagnostics_Ses_WaitSesFirst", resourceCulture);
            }
        }
        
        internal static string Diagnostics_Ses_WaitSesNormal {
            get {
                return ResourceManager.GetString("Diagnostics_Ses_WaitSesNormal", resourceCulture);
            }
        }
        
        internal static string Diagnostics_Shis_DiscrepancyErrorOnInput {
            get {
                return ResourceManager.GetString("Diagnostics_Shis_DiscrepancyErrorOnInput", resourceCulture);
            }
        }
        
        internal static string Diagnostics_Shis_Ready {
            get {
                return ResourceManager.GetString("Diagnostics_Shis_Ready", resourceCulture);
            }
        }
        
        internal static string Diagnostics_Shis_ResetErr {
            get {
                return ResourceManager.GetString("Diagnostics_Shis_ResetErr", resourceCulture);
            }
        }
        
        internal static string Diagnostics_Shis_SafetyOutputFalse {
            get {
                return ResourceManager.GetString("Diagnostics_Shis_SafetyOutputFalse", resourceCulture);
            }
        }
        
        internal static string Diagnostics_Shis_SafetyOutputTrue {
            get {
                return ResourceManager.GetString("Diagnostics_Shis_SafetyOutputTrue", resourceCulture);
            }
        }
        
        internal static string Diagnostics_Shis_WaitingForReset {
            get {
                return ResourceManager.GetString("Diagnostics_Shis_WaitingForReset", resourceCulture);
            }
        }
        
        internal static string Diagnostics_Shos_Output1 {
            get {
                return ResourceManager.GetString("Diagnostics_Shos_Output1", resourceCulture);
            }
        }
        
        internal static string Diagnostics_Shos_Output2 {
            get {
                return ResourceManager.GetString("Diagnostics_Shos_Output2", resourceCulture);
            }
        }
        
        internal static string Diagnostics_Shos_OutputOn {
            get {
                return ResourceManager.GetString("Diagnostics_Shos_OutputOn", resourceCulture);
            }
        }
        
        internal static string Diagnostics_Shos_Ready {
            get {
                return ResourceManager.GetString("Diagnostics_Shos_Ready", resourceCulture);
            }
        }
        
        internal static string Diagnostics_Shos_Unknown {
            get {
                return ResourceManager.GetString("Diagnostics_Shos_Unknown", resourceCulture);
            }
        }
        
        internal static string Diagnostics_Shos_Wait {
            get {
                return ResourceManager.GetString("Diagnostics_Shos_Wait", resourceCulture);
            }
        }
        
        internal static string Diagnostics_Sla_AccelExceeded {
            get {
                return ResourceManager.GetString("Diagnostics_Sla_AccelExceeded", resourceCulture);
            }
        }
        
        internal static string Diagnostics_Sla_AccelMonitor {
            get {
                return ResourceManager.GetString("Diagnostics_Sla_AccelMonitor", resourceCulture);
            }
        }
        
        internal static string Diagnostics_Sla_Operational {
            get {
                return ResourceManager.GetString("Diagnostics_Sla_Operational", resourceCulture);
            }
        }
        
        internal static string Diagnostics_Sla_Ready {
            get {
                return ResourceManager.GetString("Diagnostics_Sla_Ready", resourceCulture);
            }
        }
        
        internal static string Diagnostics_Sla_ResetErr {
            get {
                return ResourceManager.GetString("Diagnostics_Sla_ResetErr", resourceCulture);
            }
        }
        
        internal static string Diagnostics_Sla_ResetWait {
            get {
                return ResourceManager.GetString("Diagnostics_Sla_ResetWait", resourceCulture);
            }
        }
        
        internal static string Diagnostics_Sla_Uncertain {
            get {
                return ResourceManager.GetString("Diagnostics_Sla_Uncertain", resourceCulture);
            }
        }
        
        internal static string Diagnostics_Slp_Datum {
            get {
                return ResourceManager.GetString("Diagnostics_Slp_Datum", resourceCulture);
            }
        }
        
        internal static string Diagnostics_Slp_Monitoring {
            get {
                return ResourceManager.GetString("Diagnostics_Slp_Monitoring", resourceCulture);
            }
        }
        
        internal static string Diagnostics_Slp_Operational {
            get {
                return ResourceManager.GetString("Diagnostics_Slp_Operational", resourceCulture);
            }
        }
        
        internal static string Diagnostics_Slp_PosExceed {
            get {
                return ResourceManager.GetString("Diagnostics_Slp_PosExceed", resourceCulture);
            }
        }
        
        internal static string Diagnostics_Slp_Ready {
            get {
                return ResourceManager.GetString("Diagnostics_Slp_Ready", resourceCulture);
            }
        }
        
        internal static string Diagnostics_Slp_ResetErr {
            get {
                return ResourceManager.GetString("Diagnostics_Slp_ResetErr", resourceCulture);
            }
        }
        
        internal static string Diagnostics_Slp_ResetWait {
            get {
                return ResourceManager.GetString("Diagnostics_Slp_ResetWait", resourceCulture);
            }
        }
        
        internal static string Diagnostics_Sls_MonitoringSafeSpeed {
            get {
                return ResourceManager.GetString("Diagnostics_Sls_MonitoringSafeSpeed", resourceCulture);
            }
        }
        
        internal static string Diagnostics_Sls_MonitoringZeroSpeed {
            get {
                return ResourceManager.GetString("Diagnostics_Sls_MonitoringZeroSpeed", resourceCulture);
            }
        }
        
        internal static string Diagnostics_Sls_Operational {
            get {
                return ResourceManager.GetString("Diagnostics_Sls_Operational", resourceCulture);
            }
        }
        
        internal static string Diagnostics_Sls_Ready {
            get {
                return ResourceManager.GetString("Diagnostics_Sls_Ready", resourceCulture);
            }
        }
        
        internal static string Diagnostics_Sls_ResetError {
            get {
                return ResourceManager.GetString("Diagnostics_Sls_ResetError", resourceCulture);
            }
        }
        
        internal static string Diagnostics_Sls_SafeSpeedThresholdExceeded {
            get {
                return ResourceManager.GetString("Diagnostics_Sls_SafeSpeedThresholdExceeded", resourceCulture);
            }
        }
        
        internal static string Diagnostics_Sls_WaitForReset {
            get {
                return ResourceManager.GetString("Diagnostics_Sls_WaitForReset", resourceCulture);
            }
        }
        
        internal static string Diagnostics_Sls_ZeroSpeedThresholdExceeded {
            get {
                return ResourceManager.GetString("Diagnostics_Sls_ZeroSpeedThresholdExceeded", resourceCulture);
            }
        }
        
        internal static string Diagnostics_Snos_ForcedSafe {
            get {
                return ResourceManager.GetString("Diagnostics_Snos_ForcedSafe", resourceCulture);
            }
        }
        
        internal static string Diagnostics_Snos_Init {
            get {
                return ResourceManager.GetString("Diagnostics_Snos_Init", resourceCulture);
            }
        }
        
        internal static string Diagnostics_Snos_NetworkOutTrue {
            get {
                return ResourceManager.GetString("Diagnostics_Snos_NetworkOutTrue", resourceCulture);
            }
        }
        
        internal static string Diagnostics_Snos_NotForcedSafe {
            get {
                return ResourceManager.GetString("Diagnostics_Snos_NotForcedSafe", resourceCulture);
            }
        }
        
        internal static string Diagnostics_Snos_OutputStates {
            get {
                return ResourceManager.GetString("Diagnostics_Snos_OutputStates", resourceCulture);
            }
        }
        
        internal static string Diagnostics_Snos_Ready {
            get {
                return ResourceManager.GetString("Diagnostics_Snos_Ready", resourceCulture);
            }
        }
        
        internal static string Diagnostics_Snos_Wait {
            get {
                return ResourceManager.GetString("Diagnostics_Snos_Wait", resourceCulture);
            }
        }
        
        internal static string Diagnostics_Sos_MonitoringOperatingStop {
            get {
                return ResourceManager.GetString("Diagnostics_Sos_MonitoringOperatingStop", resourceCulture);
            }
        }
        
        internal static string Diagnostics_Sos_Operational {
            get {
                return ResourceManager.GetString("Diagnostics_Sos_Operational", resourceCulture);
            }
        }
        
        internal static string Diagnostics_Sos_ReadyTransient {
            get {
                return ResourceManager.GetString("Diagnostics_Sos_ReadyTransient", resourceCulture);
            }
        }
        
        internal static string Diagnostics_Sos_ResetError {
            get {
                return ResourceManager.GetString("Diagnostics_Sos_ResetError", resourceCulture);
            }
        }
        
        internal static string Diagnostics_Sos_SpeedError {
            get {
                return ResourceManager.GetString("Diagnostics_Sos_SpeedError", resourceCulture);
            }
        }
        
        internal static string Diagnostics_Sos_WaitForReset {
            get {
                return ResourceManager.GetString("Diagnostics_Sos_WaitForReset", resourceCulture);
            }
        }
        
        internal static string Diagnostics_Ss_Operational {
            get {
                return ResourceManager.GetString("Diagnostics_Ss_Operational", resourceCulture);
            }
        }
        
        internal static string Diagnostics_Ss_Ready {
            get {
                return ResourceManager.GetString("Diagnostics_Ss_Ready", resourceCulture);
            }
        }
        
        internal static string Diagnostics_Ss_ResetError {
            get {
                return ResourceManager.GetString("Diagnostics_Ss_ResetError", resourceCulture);
            }
        }
        
        internal static string Diagnostics_Ss_StopFailed {
            get {
                return ResourceManager.GetString("Diagnostics_Ss_StopFailed", resourceCulture);
            }
        }
        
        internal static string Diagnostics_Ss_Stopped {
            get {
                return ResourceManager.GetString("Diagnostics_Ss_Stopped", resourceCulture);
            }
        }
        
        internal static string Diagnostics_Ss_Stopping {
            get {
                return ResourceManager.GetString("Diagnostics_Ss_Stopping", resourceCulture);
            }
        }
        
        internal static string Diagnostics_Ss_WaitForReset {
            get {
                return ResourceManager.GetString("Diagnostics_Ss_WaitForReset", resourceCulture);
            }
        }
        
        internal static string Diagnostics_State_False {
            get {
                return ResourceManager.GetString("Diagnostics_State_False", resourceCulture);
            }
        }
        
        internal static string Diagnostics_State_True {
            get {
                return ResourceManager.GetString("Diagnostics_State_True", resourceCulture);
            }
        }
        
        internal static string Diagnostics_Sthc3_EngageSeqIncorrect {
            get {
                return ResourceManager.GetString("Diagnostics_Sthc3_EngageSeqIncorrect", resourceCulture);
            }
        }
        
        internal static string Diagnostics_Sthc3_EngageSeqTimeout {
            get {
                return ResourceManager.GetString("Diagnostics_Sthc3_EngageSeqTimeout", resourceCulture);
            }
        }
        
        internal static string Diagnostics_Sthc3_EngageSeqWaitBtn1 {
            get {
                return ResourceManager.GetString("Diagnostics_Sthc3_EngageSeqWaitBtn1", resourceCulture);
            }
        }
        
        internal static string Diagnostics_Sthc3_EngageSeqWaitBtn2 {
            get {
                return ResourceManager.GetString("Diagnostics_Sthc3_EngageSeqWaitBtn2", resourceCulture);
            }
        }
        
        internal static string Diagnostics_Sthc3_MonitorBtns {
            get {
                return ResourceManager.GetString("Diagnostics_Sthc3_MonitorBtns", resourceCulture);
            }
        }
        
        internal static string Diagnostics_Sthc3_Operational {
            get {
                return ResourceManager.GetString("Diagnostics_Sthc3_Operational", resourceCulture);
            }
        }
        
        internal static string Diagnostics_Sthc3_Ready {
            get {
                return ResourceManager.GetString("Diagnostics_Sthc3_Ready", resourceCulture);
            }
        }
        
        internal static string Diagnostics_Sthc3_ReleaseSeq {
            get {
                return ResourceManager.GetString("Diagnostics_Sthc3_ReleaseSeq", resourceCulture);
            }
        }
        
        internal static string Diagnostics_Sthc3_ReleaseSeqWaitBtn1 {
            get {
                return ResourceManager.GetString("Diagnostics_Sthc3_ReleaseSeqWaitBtn1", resourceCulture);
            }
        }
        
        internal static string Diagnostics_Sthc3_ReleaseSeqWaitBtn2 {
            get {
                return ResourceManager.GetString("Diagnostics_Sthc3_ReleaseSeqWaitBtn2", resourceCulture);
            }
        }
        
        internal static string Diagnostics_Sthc3_ResetError {
            get {
                return ResourceManager.GetString("Diagnostics_Sthc3_ResetError", resourceCulture);
            }
        }
        
        internal static string Diagnostics_Sthc3_WaitReset {
            get {
                return ResourceManager.GetString("Diagnostics_Sthc3_WaitReset", resourceCulture);
            }
        }
        
        internal static string Diagnostics_Sto_HardwareDemandTrue {
            get {
                return ResourceManager.GetString("Diagnostics_Sto_HardwareDemandTrue", resourceCulture);
            }
        }
        
        internal static string Diagnostics_Sto_Initialisation {
            get {
                return ResourceManager.GetString("Diagnostics_Sto_Initialisation", resourceCulture);
            }
        }
        
        internal static string Diagnostics_Sto_Ready {
            get {
                return ResourceManager.GetString("Diagnostics_Sto_Ready", resourceCulture);
            }
        }
        
        internal static string Diagnostics_Sto_WaitForFTS {
            get {
                return ResourceManager.GetString("Diagnostics_Sto_WaitForFTS", resourceCulture);
            }
        }
        
        internal static string Diagnostics_TestDuration_10days {
            get {
                return ResourceManager.GetString("Diagnostics_TestDuration_10days", resourceCulture);
            }
        }
        
        internal static string Diagnostics_TestDuration_12hours {
            get {
                return ResourceManager.GetString("Diagnostics_TestDuration_12hours", resourceCulture);
            }
        }
        
        internal static string Diagnostics_TestDuration_1day {
            get {
                return ResourceManager.GetString("Diagnostics_TestDuration_1day", resourceCulture);
            }
        }
        
        internal static string Diagnostics_TestDuration_2days {
            get {
                return ResourceManager.GetString("Diagnostics_TestDuration_2days", resourceCulture);
            }
        }
        
        internal static string Diagnostics_TestDuration_2hours {
            get {
                return ResourceManager.GetString("Diagnostics_TestDuration_2hours", resourceCulture);
            }
        }
        
        internal static string Diagnostics_TestDuration_5days {
            get {
                return ResourceManager.GetString("Diagnostics_TestDuration_5days", resourceCulture);
            }
        }
        
        internal static string Diagnostics_TestDuration_6hours {
            get {
                return ResourceManager.GetString("Diagnostics_TestDuration_6hours", resourceCulture);
            }
        }
        
        internal static string Diagnostics_TestDuration_Maximum {
            get {
                return ResourceManager.GetString("Diagnostics_TestDuration_Maximum", resourceCulture);
            }
        }
        
        internal static string DialogWindowTitleFormat {
            get {
                return ResourceManager.GetString("DialogWindowTitleFormat", resourceCulture);
            }
        }
        
        internal static string DocumentExplorerDescription {
            get {
                return ResourceManager.GetString("DocumentExplorerDescription", resourceCulture);
            }
        }
        
        internal static string DocumentExplorerTitle {
            get {
                return ResourceManager.GetString("DocumentExplorerTitle", resourceCulture);
            }
        }
        
        internal static string DownloadCommand_Title {
            get {
                return ResourceManager.GetString("DownloadCommand_Title", resourceCulture);
            }
        }
        
        internal static string DownloadCommand_Tooltip {
            get {
                return ResourceManager.GetString("DownloadCommand_Tooltip", resourceCulture);
            }
        }
        
        internal static string DownloadState_CheckingAndConfiguringTarget {
            get {
                return ResourceManager.GetString("DownloadState_CheckingAndConfiguringTarget", resourceCulture);
            }
        }
        
        internal static string DownloadState_CheckingConfigAccepted {
            get {
                return ResourceManager.GetString("DownloadState_CheckingConfigAccepted", resourceCulture);
            }
        }
        
        internal static string DownloadState_CommsActive {
            get {
                return ResourceManager.GetString("DownloadState_CommsActive", resourceCulture);
            }
        }
        
        internal static string DownloadState_DownloadFailed {
            get {
                return ResourceManager.GetString("DownloadState_DownloadFailed", resourceCulture);
            }
        }
        
        internal static string DownloadState_DownloadInProgress {
            get {
                return ResourceManager.GetString("DownloadState_DownloadInProgress", resourceCulture);
            }
        }
        
        internal static string DownloadState_DownloadedSuccessfully {
            get {
                return ResourceManager.GetString("DownloadState_DownloadedSuccessfully", resourceCulture);
            }
        }
        
        internal static string DownloadState_FinalisingTasks {
            get {
                return ResourceManager.GetString("DownloadState_FinalisingTasks", resourceCulture);
            }
        }
        
        internal static string DownloadState_Progress {
            get {
                return ResourceManager.GetString("DownloadState_Progress", resourceCulture);
            }
        }
        
        internal static string DownloadState_ValidationFailed {
            get {
                return ResourceManager.GetString("DownloadState_ValidationFailed", resourceCulture);
            }
        }
        
        internal static string DownloadState_ValidationInProgress {
            get {
                return ResourceManager.GetString("DownloadState_ValidationInProgress", resourceCulture);
            }
        }
        
        internal static string DownloadState_VerificationFailed {
            get {
                return ResourceManager.GetString("DownloadState_VerificationFailed", resourceCulture);
            }
        }
        
        internal static string DownloadState_VerificationInProgress {
            get {
                return ResourceManager.GetString("DownloadState_VerificationInProgress", resourceCulture);
            }
        }
        
        internal static string DownloadSubtitle {
            get {
                return ResourceManager.GetString("DownloadSubtitle", resourceCulture);
            }
        }
        
        internal static string DownloadSubtitle_DownloadConfig {
            get {
                return ResourceManager.GetString("DownloadSubtitle_DownloadConfig", resourceCulture);
            }
        }
        
        internal static string DownloadSubtitle_DownloadedConfig {
            get {
                return ResourceManager.GetString("DownloadSubtitle_DownloadedConfig", resourceCulture);
            }
        }
        
        internal static string DownloadSubtitle_Finalising {
            get {
                return ResourceManager.GetString("DownloadSubtitle_Finalising", resourceCulture);
            }
        }
        
        internal static string DownloadSubtitle_NetworkCheckFailed {
            get {
                return ResourceManager.GetString("DownloadSubtitle_NetworkCheckFailed", resourceCulture);
            }
        }
        
        internal static string DownloadSubtitle_TargetDeviceChecksFailed {
            get {
                return ResourceManager.GetString("DownloadSubtitle_TargetDeviceChecksFailed", resourceCulture);
            }
        }
        
        internal static string DownloadSubtitle_ValidateConfig {
            get {
                return ResourceManager.GetString("DownloadSubtitle_ValidateConfig", resourceCulture);
            }
        }
        
        internal static string DownloadSubtitle_VerifyingConfig {
            get {
                return ResourceManager.GetString("DownloadSubtitle_VerifyingConfig", resourceCulture);
            }
        }
        
        internal static string DownloadWarning_ConfigFileMissing {
            get {
                return ResourceManager.GetString("DownloadWarning_ConfigFileMissing", resourceCulture);
            }
        }
        
        internal static string DownloadWarning_ConfigNotAccepted {
            get {
                return ResourceManager.GetString("DownloadWarning_ConfigNotAccepted", resourceCulture);
            }
        }
        
        internal static string DownloadWarning_ConfigNotAcceptedWithFault {
            get {
                return ResourceManager.GetString("DownloadWarning_ConfigNotAcceptedWithFault", resourceCulture);
            }
        }
        
        internal static string DownloadWarning_ConfigProtected {
            get {
                return ResourceManager.GetString("DownloadWarning_ConfigProtected", resourceCulture);
            }
        }
        
        internal static string DownloadWarning_DownloadCancelled {
            get {
                return ResourceManager.GetString("DownloadWarning_DownloadCancelled", resourceCulture);
            }
        }
        
        internal static string DownloadWarning_DownloadFailedWithStatus {
            get {
                return ResourceManager.GetString("DownloadWarning_DownloadFailedWithStatus", resourceCulture);
            }
        }
        
        internal static string DownloadWarning_DownloadNotAccepted {
            get {
                return ResourceManager.GetString("DownloadWarning_DownloadNotAccepted", resourceCulture);
            }
        }
        
        internal static string DownloadWarning_DownloadTimedOut {
            get {
                return ResourceManager.GetString("DownloadWarning_DownloadTimedOut", resourceCulture);
            }
        }
        
        internal static string DownloadWarning_FailedToCreateConfigFile {
            get {
                return ResourceManager.GetString("DownloadWarning_FailedToCreateConfigFile", resourceCulture);
            }
        }
        
        internal static string DownloadWarning_FailedToOpenDownloadFile {
            get {
                return ResourceManager.GetString("DownloadWarning_FailedToOpenDownloadFile", resourceCulture);
            }
        }
        
        internal static string DownloadWarning_FailedToWriteDownloadFile {
            get {
                return ResourceManager.GetString("DownloadWarning_FailedToWriteDownloadFile", resourceCulture);
            }
        }
        
        internal static string DownloadWarning_FileChecksumIncorrect {
            get {
                return ResourceManager.GetString("DownloadWarning_FileChecksumIncorrect", resourceCulture);
            }
        }
        
        internal static string DownloadWarning_FileNotCompatibleWithModule {
            get {
                return ResourceManager.GetString("DownloadWarning_FileNotCompatibleWithModule", resourceCulture);
            }
        }
        
        internal static string DownloadWarning_IdentityCodesNotCorrect {
            get {
                return ResourceManager.GetString("DownloadWarning_IdentityCodesNotCorrect", resourceCulture);
            }
        }
        
        internal static string DownloadWarning_ModuleDidNotRespond {
            get {
                return ResourceManager.GetString("DownloadWarning_ModuleDidNotRespond", resourceCulture);
            }
        }
        
        internal static string DownloadWarning_ModuleEnteredFailureState {
            get {
                return ResourceManager.GetString("DownloadWarning_ModuleEnteredFailureState", resourceCulture);
            }
        }
        
        internal static string DownloadWarning_ModuleFailedToRespond {
            get {
                return ResourceManager.GetString("DownloadWarning_ModuleFailedToRespond", resourceCulture);
            }
        }
        
        internal static string DownloadWarning_NoParametersToVerify {
            get {
                return ResourceManager.GetString("DownloadWarning_NoParametersToVerify", resourceCulture);
            }
        }
        
        internal static string DownloadWarning_NoResponseAfterCommsReinitialisation {
            get {
                return ResourceManager.GetString("DownloadWarning_NoResponseAfterCommsReinitialisation", resourceCulture);
            }
        }
        
        internal static string DownloadWarning_ValidityFlagNotSet {
            get {
                return ResourceManager.GetString("DownloadWarning_ValidityFlagNotSet", resourceCulture);
            }
        }
        
        internal static string DownloadWarning_WriteConfigFileFailed {
            get {
                return ResourceManager.GetString("DownloadWarning_WriteConfigFileFailed", resourceCulture);
            }
        }
        
        internal static string EncoderNotification_AdditionalSettingsAvailable {
            get {
                return ResourceManager.GetString("EncoderNotification_AdditionalSettingsAvailable", resourceCulture);
            }
        }
        
        internal static string EncoderValidation_BothChannelsAreSameSource {
            get {
                return ResourceManager.GetString("EncoderValidation_BothChannelsAreSameSource", resourceCulture);
            }
        }
        
        internal static string EncoderValidation_ChannelCountIsNot2 {
            get {
                return ResourceManager.GetString("EncoderValidation_ChannelCountIsNot2", resourceCulture);
            }
        }
        
        internal static string EncoderValidation_DriveInvalidPrimary {
            get {
                return ResourceManager.GetString("EncoderValidation_DriveInvalidPrimary", resourceCulture);
            }
        }
        
        internal static string EncoderValidation_DriveInvalidSecondary {
            get {
                return ResourceManager.GetString("EncoderValidation_DriveInvalidSecondary", resourceCulture);
            }
        }
        
        internal static string EncoderValidation_DualChannelEncoder {
            get {
                return ResourceManager.GetString("EncoderValidation_DualChannelEncoder", resourceCulture);
            }
        }
        
        internal static string EncoderValidation_InvalidCombinationOfEncoders {
            get {
                return ResourceManager.GetString("EncoderValidation_InvalidCombinationOfEncoders", resourceCulture);
            }
        }
        
        internal static string EncoderValidation_InvalidEncoderSource {
            get {
                return ResourceManager.GetString("EncoderValidation_InvalidEncoderSource", resourceCulture);
            }
        }
        
        internal static string EncoderValidation_ModuleInvalidEncoder {
            get {
                return ResourceManager.GetString("EncoderValidation_ModuleInvalidEncoder", resourceCulture);
            }
        }
        
        internal static string EncoderValidation_NoEncoderForSource {
            get {
                return ResourceManager.GetString("EncoderValidation_NoEncoderForSource", resourceCulture);
            }
        }
        
        internal static string EncoderValidation_SecondaryButNoPrimary {
            get {
                return ResourceManager.GetString("EncoderValidation_SecondaryButNoPrimary", resourceCulture);
            }
        }
        
        internal static string EncoderWarning_ActiveFunctionsNotInitialised {
            get {
                return ResourceManager.GetString("EncoderWarning_ActiveFunctionsNotInitialised", resourceCulture);
            }
        }
        
        internal static string EncoderWarning_CommsBaudRate_100k {
            get {
                return ResourceManager.GetString("EncoderWarning_CommsBaudRate_100k", resourceCulture);
            }
        }
        
        internal static string EncoderWarning_CommsBaudRate_500k {
            get {
                return ResourceManager.GetString("EncoderWarning_CommsBaudRate_500k", resourceCulture);
            }
        }
        
        internal static string EncoderWarning_CommsBaudRate_Not1M_2M_4M {
            get {
                return ResourceManager.GetString("EncoderWarning_CommsBaudRate_Not1M_2M_4M", resourceCulture);
            }
        }
        
        internal static string EncoderWarning_DriveEncoderSetupMismatch {
            get {
                return ResourceManager.GetString("EncoderWarning_DriveEncoderSetupMismatch", resourceCulture);
            }
        }
        
        internal static string EncoderWarning_EncoderTypeNotSupported {
            get {
                return ResourceManager.GetString("EncoderWarning_EncoderTypeNotSupported", resourceCulture);
            }
        }
        
        internal static string EncoderWarning_EncoderTypeNotSupportedResolution {
            get {
                return ResourceManager.GetString("EncoderWarning_EncoderTypeNotSupportedResolution", resourceCulture);
            }
        }
        
        internal static string EncoderWarning_MonitorTwoEncoderSupplies {
            get {
                return ResourceManager.GetString("EncoderWarning_MonitorTwoEncoderSupplies", resourceCulture);
            }
        }
        
        internal static string EncoderWarning_MultiplePositionSignalRequired {
            get {
                return ResourceManager.GetString("EncoderWarning_MultiplePositionSignalRequired", resourceCulture);
            }
        }
        
        internal static string EncoderWarning_PositionSignalRequired {
            get {
                return ResourceManager.GetString("EncoderWarning_PositionSignalRequired", resourceCulture);
            }
        }
        
        internal static string EncoderWarning_RotaryTurnsBits {
            get {
                return ResourceManager.GetString("EncoderWarning_RotaryTurnsBits", resourceCulture);
            }
        }
        
        internal static string EncoderWarning_SpeedOrAccelSignalRequired {
            get {
                return ResourceManager.GetString("EncoderWarning_SpeedOrAccelSignalRequired", resourceCulture);
            }
        }
        
        internal static string EncoderWarning_UserUnitDenominatorIsZero {
            get {
                return ResourceManager.GetString("EncoderWarning_UserUnitDenominatorIsZero", resourceCulture);
            }
        }
        
        internal static string EncoderWarning_UserUnitNumeratorIsZero {
            get {
                return ResourceManager.GetString("EncoderWarning_UserUnitNumeratorIsZero", resourceCulture);
            }
        }
        
        internal static string EncoderWarning_UserUnitRatioOverUnity {
            get {
                return ResourceManager.GetString("EncoderWarning_UserUnitRatioOverUnity", resourceCulture);
            }
        }
        
        internal static string EncoderWarning_WarningOnChannel {
            get {
                return ResourceManager.GetString("EncoderWarning_WarningOnChannel", resourceCulture);
            }
        }
        
        internal static string Encoder_NoInternalSupplyVoltageSelected {
            get {
                return ResourceManager.GetString("Encoder_NoInternalSupplyVoltageSelected", resourceCulture);
            }
        }
        
        internal static string Encoder_PrimaryEncoderChannel {
            get {
                return ResourceManager.GetString("Encoder_PrimaryEncoderChannel", resourceCulture);
            }
        }
        
        internal static string Encoder_SecondaryEncoderChannel {
            get {
                return ResourceManager.GetString("Encoder_SecondaryEncoderChannel", resourceCulture);
            }
        }
        
        internal static string ExportCommand_Title {
            get {
                return ResourceManager.GetString("ExportCommand_Title", resourceCulture);
            }
        }
        
        internal static string ExportCommand_ToolTip {
            get {
                return ResourceManager.GetString("ExportCommand_ToolTip", resourceCulture);
            }
        }
        
        internal static string Export_ImpactOnSource {
            get {
                return ResourceManager.GetString("Export_ImpactOnSource", resourceCulture);
            }
        }
        
        internal static string Export_NoSelectedDrives {
            get {
                return ResourceManager.GetString("Export_NoSelectedDrives", resourceCulture);
            }
        }
        
        internal static string Export_SelectTargets {
            get {
                return ResourceManager.GetString("Export_SelectTargets", resourceCulture);
            }
        }
        
        internal static string FactoryResetCommand_Title {
            get {
                return ResourceManager.GetString("FactoryResetCommand_Title", resourceCulture);
            }
        }
        
        internal static string FactoryResetCommand_Tooltip {
            get {
                return ResourceManager.GetString("FactoryResetCommand_Tooltip", resourceCulture);
            }
        }
        
        internal static string FactoryResetSubtitle_NotOperatingOrTesting {
            get {
                return ResourceManager.GetString("FactoryResetSubtitle_NotOperatingOrTesting", resourceCulture);
            }
        }
        
        internal static string FactoryResetSubtitle_OperatingOrTesting {
            get {
                return ResourceManager.GetString("FactoryResetSubtitle_OperatingOrTesting", resourceCulture);
            }
        }
        
        internal static string FactoryResetSubtitle_RequiresPowerCycle {
            get {
                return ResourceManager.GetString("FactoryResetSubtitle_RequiresPowerCycle", resourceCulture);
            }
        }
        
        internal static string FunctionWarning_AccelerationParameterInvalid {
            get {
                return ResourceManager.GetString("FunctionWarning_AccelerationParameterInvalid", resourceCulture);
            }
        }
        
        internal static string FunctionWarning_CommissioningPurposesOnly {
            get {
                return ResourceManager.GetString("FunctionWarning_CommissioningPurposesOnly", resourceCulture);
            }
        }
        
        internal static string FunctionWarning_HasInfoMessages {
            get {
                return ResourceManager.GetString("FunctionWarning_HasInfoMessages", resourceCulture);
            }
        }
        
        internal static string FunctionWarning_HasWarnings {
            get {
                return ResourceManager.GetString("FunctionWarning_HasWarnings", resourceCulture);
            }
        }
        
        internal static string FunctionWarning_SpeedLimitAndSpeedUnderrideInputs {
            get {
                return ResourceManager.GetString("FunctionWarning_SpeedLimitAndSpeedUnderrideInputs", resourceCulture);
            }
        }
        
        internal static string FunctionWarning_SpeedLimitAndZeroSpeedInputs {
            get {
                return ResourceManager.GetString("FunctionWarning_SpeedLimitAndZeroSpeedInputs", resourceCulture);
            }
        }
        
        internal static string HardwareInput_ValidateConnectedAndModeEnabled {
            get {
                return ResourceManager.GetString("HardwareInput_ValidateConnectedAndModeEnabled", resourceCulture);
            }
        }
        
        internal static string HardwareInput_ValidateDisconnectedAndModeDisabled {
            get {
                return ResourceManager.GetString("HardwareInput_ValidateDisconnectedAndModeDisabled", resourceCulture);
            }
        }
        
        internal static string HardwareTerminal_01 {
            get {
                return ResourceManager.GetString("HardwareTerminal_01", resourceCulture);
            }
        }
        
        internal static string HardwareTerminal_02 {
            get {
                return ResourceManager.GetString("HardwareTerminal_02", resourceCulture);
            }
        }
        
        internal static string HardwareTerminal_03 {
            get {
                return ResourceManager.GetString("HardwareTerminal_03", resourceCulture);
            }
        }
        
        internal static string HardwareTerminal_04 {
            get {
                return ResourceManager.GetString("HardwareTerminal_04", resourceCulture);
            }
        }
        
        internal static string HardwareTerminal_05 {
            get {
                return ResourceManager.GetString("HardwareTerminal_05", resourceCulture);
            }
        }
        
        internal static string HardwareTerminal_06 {
            get {
                return ResourceManager.GetString("HardwareTerminal_06", resourceCulture);
            }
        }
        
        internal static string HardwareTerminal_07 {
            get {
                return ResourceManager.GetString("HardwareTerminal_07", resourceCulture);
            }
        }
        
        internal static string HardwareTerminal_08 {
            get {
                return ResourceManager.GetString("HardwareTerminal_08", resourceCulture);
            }
        }
        
        internal static string HardwareTerminal_09 {
            get {
                return ResourceManager.GetString("HardwareTerminal_09", resourceCulture);
            }
        }
        
        internal static string HardwareTerminal_10 {
            get {
                return ResourceManager.GetString("HardwareTerminal_10", resourceCulture);
            }
        }
        
        internal static string HardwareTerminal_11 {
            get {
                return ResourceManager.GetString("HardwareTerminal_11", resourceCulture);
            }
        }
        
        internal static string HardwareTerminal_12 {
            get {
                return ResourceManager.GetString("HardwareTerminal_12", resourceCulture);
            }
        }
        
        internal static string HardwareTerminal_13 {
            get {
                return ResourceManager.GetString("HardwareTerminal_13", resourceCulture);
            }
        }
        
        internal static string HardwareTerminal_14 {
            get {
                return ResourceManager.GetString("HardwareTerminal_14", resourceCulture);
            }
        }
        
        internal static string HelpSectionTitle {
            get {
                return ResourceManager.GetString("HelpSectionTitle", resourceCulture);
            }
        }
        
        internal static string IdentifySubtitle {
            get {
                return ResourceManager.GetString("IdentifySubtitle", resourceCulture);
            }
        }
        
        internal static string ImportCommand_Title {
            get {
                return ResourceManager.GetString("ImportCommand_Title", resourceCulture);
            }
        }
        
        internal static string ImportCommand_ToolTip {
            get {
                return ResourceManager.GetString("ImportCommand_ToolTip", resourceCulture);
            }
        }
        
        internal static string ImportExport_AllPossibleDrivesProcessed {
            get {
                return ResourceManager.GetString("ImportExport_AllPossibleDrivesProcessed", resourceCulture);
            }
        }
        
        internal static string ImportExport_ConfirmationQuestion {
            get {
                return ResourceManager.GetString("ImportExport_ConfirmationQuestion", resourceCulture);
            }
        }
        
        internal static string ImportExport_FirmwareWillBeChanged {
            get {
                return ResourceManager.GetString("ImportExport_FirmwareWillBeChanged", resourceCulture);
            }
        }
        
        internal static string ImportExport_MustCloseSafetySetup {
            get {
                return ResourceManager.GetString("ImportExport_MustCloseSafetySetup", resourceCulture);
            }
        }
        
        internal static string ImportExport_ProjectHasNoDrives {
            get {
                return ResourceManager.GetString("ImportExport_ProjectHasNoDrives", resourceCulture);
            }
        }
        
        internal static string ImportExport_ProjectHasNoSafetyModules {
            get {
                return ResourceManager.GetString("ImportExport_ProjectHasNoSafetyModules", resourceCulture);
            }
        }
        
        internal static string ImportExport_ProjectHasNoSelectableDrives {
            get {
                return ResourceManager.GetString("ImportExport_ProjectHasNoSelectableDrives", resourceCulture);
            }
        }
        
        internal static string ImportExport_SourceSectionTitle {
            get {
                return ResourceManager.GetString("ImportExport_SourceSectionTitle", resourceCulture);
            }
        }
        
        internal static string ImportExport_TargetSectionTitle {
            get {
                return ResourceManager.GetString("ImportExport_TargetSectionTitle", resourceCulture);
            }
        }
        
        internal static string ImportExport_UpdateCancelled {
            get {
                return ResourceManager.GetString("ImportExport_UpdateCancelled", resourceCulture);
            }
        }
        
        internal static string ImportExport_UpdateFailed {
            get {
                return ResourceManager.GetString("ImportExport_UpdateFailed", resourceCulture);
            }
        }
        
        internal static string ImportExport_UpdateSomeFailed {
            get {
                return ResourceManager.GetString("ImportExport_UpdateSomeFailed", resourceCulture);
            }
        }
        
        internal static string ImportExport_UpdateSucceeded {
            get {
                return ResourceManager.GetString("ImportExport_UpdateSucceeded", resourceCulture);
            }
        }
        
        internal static string Import_ImpactOnTargets {
            get {
                return ResourceManager.GetString("Import_ImpactOnTargets", resourceCulture);
            }
        }
        
        internal static string Import_NoSelectedDrives {
            get {
                return ResourceManager.GetString("Import_NoSelectedDrives", resourceCulture);
            }
        }
        
        internal static string Import_SelectSource {
            get {
                return ResourceManager.GetString("Import_SelectSource", resourceCulture);
            }
        }
        
        internal static string InfoMessage_AlarmRaisedStoActive {
            get {
                return ResourceManager.GetString("InfoMessage_AlarmRaisedStoActive", resourceCulture);
            }
        }
        
        internal static string InfoMessage_AnalysisRequired {
            get {
                return ResourceManager.GetString("InfoMessage_AnalysisRequired", resourceCulture);
            }
        }
        
        internal static string InfoMessage_ExternalSS1 {
            get {
                return ResourceManager.GetString("InfoMessage_ExternalSS1", resourceCulture);
            }
        }
        
        internal static string InfoMessage_GenerateMsFAlarmsOn {
            get {
                return ResourceManager.GetString("InfoMessage_GenerateMsFAlarmsOn", resourceCulture);
            }
        }
        
        internal static string InfoMessage_PeripheralFaultResetDisabled {
            get {
                return ResourceManager.GetString("InfoMessage_PeripheralFaultResetDisabled", resourceCulture);
            }
        }
        
        internal static string InfoMessage_PulsedOutputsActivated {
            get {
                return ResourceManager.GetString("InfoMessage_PulsedOutputsActivated", resourceCulture);
            }
        }
        
        internal static string InfoMessage_SS1OnDriveAxis {
            get {
                return ResourceManager.GetString("InfoMessage_SS1OnDriveAxis", resourceCulture);
            }
        }
        
        internal static string InfoMessage_SS2AdditionalSafetyCheckAdvised {
            get {
                return ResourceManager.GetString("InfoMessage_SS2AdditionalSafetyCheckAdvised", resourceCulture);
            }
        }
        
        internal static string InfoMessage_STOAndSS1Used {
            get {
                return ResourceManager.GetString("InfoMessage_STOAndSS1Used", resourceCulture);
            }
        }
        
        internal static string InfoMessage_STOOnDriveAxis {
            get {
                return ResourceManager.GetString("InfoMessage_STOOnDriveAxis", resourceCulture);
            }
        }
        
        internal static string InfoMessage_SetDisabledOnSave {
            get {
                return ResourceManager.GetString("InfoMessage_SetDisabledOnSave", resourceCulture);
            }
        }
        
        internal static string InfoMessage_SetToSystemOnSave {
            get {
                return ResourceManager.GetString("InfoMessage_SetToSystemOnSave", resourceCulture);
            }
        }
        
        internal static string InfoMessage_WorstCaseExecutionDuration {
            get {
                return ResourceManager.GetString("InfoMessage_WorstCaseExecutionDuration", resourceCulture);
            }
        }
        
        internal static string InformationMessage_FSoEProfileEnabled {
            get {
                return ResourceManager.GetString("InformationMessage_FSoEProfileEnabled", resourceCulture);
            }
        }
        
        internal static string InformationMessage_FSoESigIgnored {
            get {
                return ResourceManager.GetString("InformationMessage_FSoESigIgnored", resourceCulture);
            }
        }
        
        internal static string InformationMessage_Signoff_NotificationOfExclusion {
            get {
                return ResourceManager.GetString("InformationMessage_Signoff_NotificationOfExclusion", resourceCulture);
            }
        }
        
        internal static string InputSelector_Auto_Caption {
            get {
                return ResourceManager.GetString("InputSelector_Auto_Caption", resourceCulture);
            }
        }
        
        internal static string InputSelector_Auto_Tooltip {
            get {
                return ResourceManager.GetString("InputSelector_Auto_Tooltip", resourceCulture);
            }
        }
        
        internal static string InputSelector_Disabled_Caption {
            get {
                return ResourceManager.GetString("InputSelector_Disabled_Caption", resourceCulture);
            }
        }
        
        internal static string InputSelector_Disabled_Tooltip {
            get {
                return ResourceManager.GetString("InputSelector_Disabled_Tooltip", resourceCulture);
            }
        }
        
        internal static string InputSelector_System_Caption {
            get {
                return ResourceManager.GetString("InputSelector_System_Caption", resourceCulture);
            }
        }
        
        internal static string InputSelector_System_Tooltip {
            get {
                return ResourceManager.GetString("InputSelector_System_Tooltip", resourceCulture);
            }
        }
        
        internal static string InputSelector_Unassigned_Caption {
            get {
                return ResourceManager.GetString("InputSelector_Unassigned_Caption", resourceCulture);
            }
        }
        
        internal static string InputSelector_Unassigned_Tooltip {
            get {
                return ResourceManager.GetString("InputSelector_Unassigned_Tooltip", resourceCulture);
            }
        }
        
        internal static string InputSelector_Warning_InvalidUnassigned {
            get {
                return ResourceManager.GetString("InputSelector_Warning_InvalidUnassigned", resourceCulture);
            }
        }
        
        internal static string InputSelector_Warning_InvalidUnassigned_Tooltip {
            get {
                return ResourceManager.GetString("InputSelector_Warning_InvalidUnassigned_Tooltip", resourceCulture);
            }
        }
        
        internal static string InputSelector_Warning_InvalidValue {
            get {
                return ResourceManager.GetString("InputSelector_Warning_InvalidValue", resourceCulture);
            }
        }
        
        internal static string InputSelector_Warning_InvalidValue_Tooltip {
            get {
                return ResourceManager.GetString("InputSelector_Warning_InvalidValue_Tooltip", resourceCulture);
            }
        }
        
        internal static string LoginCommand_IdentifyTitle {
            get {
                return ResourceManager.GetString("LoginCommand_IdentifyTitle", resourceCulture);
            }
        }
        
        internal static string LoginCommand_LoginIdentifyTitle {
            get {
                return ResourceManager.GetString("LoginCommand_LoginIdentifyTitle", resourceCulture);
            }
        }
        
        internal static string LoginCommand_RegisterLoginIdentifyTitle {
            get {
                return ResourceManager.GetString("LoginCommand_RegisterLoginIdentifyTitle", resourceCulture);
            }
        }
        
        internal static string LoginCommand_RegisterLoginTitle {
            get {
                return ResourceManager.GetString("LoginCommand_RegisterLoginTitle", resourceCulture);
            }
        }
        
        internal static string LoginCommand_Title {
            get {
                return ResourceManager.GetString("LoginCommand_Title", resourceCulture);
            }
        }
        
        internal static string LoginCommand_Tooltip {
            get {
                return ResourceManager.GetString("LoginCommand_Tooltip", resourceCulture);
            }
        }
        
        internal static string LoginIdentifySubtitle {
            get {
                return ResourceManager.GetString("LoginIdentifySubtitle", resourceCulture);
            }
        }
        
        internal static string LoginSubtitle {
            get {
                return ResourceManager.GetString("LoginSubtitle", resourceCulture);
            }
        }
        
        internal static string LoginWarning_CannotContinueBecauseLoginInvalid {
            get {
                return ResourceManager.GetString("LoginWarning_CannotContinueBecauseLoginInvalid", resourceCulture);
            }
        }
        
        internal static string LoginWarning_NewLoginNotDefined {
            get {
                return ResourceManager.GetString("LoginWarning_NewLoginNotDefined", resourceCulture);
            }
        }
        
        internal static string LoginWarning_PasswordBlank {
            get {
                return ResourceManager.GetString("LoginWarning_PasswordBlank", resourceCulture);
            }
        }
        
        internal static string LoginWarning_PasswordEmpty {
            get {
                return ResourceManager.GetString("LoginWarning_PasswordEmpty", resourceCulture);
            }
        }
        
        internal static string LoginWarning_PasswordTooLong {
            get {
                return ResourceManager.GetString("LoginWarning_PasswordTooLong", resourceCulture);
            }
        }
        
        internal static string LoginWarning_PasswordTooShort {
            get {
                return ResourceManager.GetString("LoginWarning_PasswordTooShort", resourceCulture);
            }
        }
        
        internal static string LoginWarning_PasswordsDoNotMatch {
            get {
                return ResourceManager.GetString("LoginWarning_PasswordsDoNotMatch", resourceCulture);
            }
        }
        
        internal static string LoginWarning_PasswordsNotDefined {
            get {
                return ResourceManager.GetString("LoginWarning_PasswordsNotDefined", resourceCulture);
            }
        }
        
        internal static string LoginWarning_UsernameBlank {
            get {
                return ResourceManager.GetString("LoginWarning_UsernameBlank", resourceCulture);
            }
        }
        
        internal static string LoginWarning_UsernameTooLong {
            get {
                return ResourceManager.GetString("LoginWarning_UsernameTooLong", resourceCulture);
            }
        }
        
        internal static string LogoutCommand_Title {
            get {
                return ResourceManager.GetString("LogoutCommand_Title", resourceCulture);
            }
        }
        
        internal static string LogoutCommand_Tooltip {
            get {
                return ResourceManager.GetString("LogoutCommand_Tooltip", resourceCulture);
            }
        }
        
        internal static string NetworkPreDownload_CannotEnableBlackChannel {
            get {
                return ResourceManager.GetString("NetworkPreDownload_CannotEnableBlackChannel", resourceCulture);
            }
        }
        
        internal static string NetworkPreDownload_CannotSelectCipSafety {
            get {
                return ResourceManager.GetString("NetworkPreDownload_CannotSelectCipSafety", resourceCulture);
            }
        }
        
        internal static string NetworkPreDownload_ConfiguringCipSafetyComms {
            get {
                return ResourceManager.GetString("NetworkPreDownload_ConfiguringCipSafetyComms", resourceCulture);
            }
        }
        
        internal static string NetworkPreDownload_ConfiguringCommunications {
            get {
                return ResourceManager.GetString("NetworkPreDownload_ConfiguringCommunications", resourceCulture);
            }
        }
        
        internal static string NetworkPreDownload_DeviceOfflineCannotConfigure {
            get {
                return ResourceManager.GetString("NetworkPreDownload_DeviceOfflineCannotConfigure", resourceCulture);
            }
        }
        
        internal static string NetworkPreDownload_NoSuitableComms {
            get {
                return ResourceManager.GetString("NetworkPreDownload_NoSuitableComms", resourceCulture);
            }
        }
        
        internal static string NetworkSnnBackplane {
            get {
                return ResourceManager.GetString("NetworkSnnBackplane", resourceCulture);
            }
        }
        
        internal static string NetworkSnnEthernet {
            get {
                return ResourceManager.GetString("NetworkSnnEthernet", resourceCulture);
            }
        }
        
        internal static string NetworkType_CipSafety {
            get {
                return ResourceManager.GetString("NetworkType_CipSafety", resourceCulture);
            }
        }
        
        internal static string NetworkType_FSoE {
            get {
                return ResourceManager.GetString("NetworkType_FSoE", resourceCulture);
            }
        }
        
        internal static string NetworkWarning_CipSafetyRequiresEthernet {
            get {
                return ResourceManager.GetString("NetworkWarning_CipSafetyRequiresEthernet", resourceCulture);
            }
        }
        
        internal static string NetworkWarning_FieldbusFirmwareVersionInBlackList {
            get {
                return ResourceManager.GetString("NetworkWarning_FieldbusFirmwareVersionInBlackList", resourceCulture);
            }
        }
        
        internal static string NetworkWarning_FieldbusFirmwareVersionNotInWhiteList1 {
            get {
                return ResourceManager.GetString("NetworkWarning_FieldbusFirmwareVersionNotInWhiteList1", resourceCulture);
            }
        }
        
        internal static string NetworkWarning_FieldbusHasAboveMaximumFirmwareVersion {
            get {
                return ResourceManager.GetString("NetworkWarning_FieldbusHasAboveMaximumFirmwareVersion", resourceCulture);
            }
        }
        
        internal static string NetworkWarning_FieldbusHasBelowMinimumFirmwareVersion {
            get {
                return ResourceManager.GetString("NetworkWarning_FieldbusHasBelowMinimumFirmwareVersion", resourceCulture);
            }
        }
        
        internal static string NetworkWarning_FieldbusHasNewFirmware {
            get {
                return ResourceManager.GetString("NetworkWarning_FieldbusHasNewFirmware", resourceCulture);
            }
        }
        
        internal static string NetworkWarning_FieldbusHasOldFirmware {
            get {
                return ResourceManager.GetString("NetworkWarning_FieldbusHasOldFirmware", resourceCulture);
            }
        }
        
        internal static string NetworkWarning_FieldbusHasUnknownFirmware {
            get {
                return ResourceManager.GetString("NetworkWarning_FieldbusHasUnknownFirmware", resourceCulture);
            }
        }
        
        internal static string NetworkWarning_FieldbusInvalid {
            get {
                return ResourceManager.GetString("NetworkWarning_FieldbusInvalid", resourceCulture);
            }
        }
        
        internal static string NetworkWarning_FsoeRequiresEtherCAT {
            get {
                return ResourceManager.GetString("NetworkWarning_FsoeRequiresEtherCAT", resourceCulture);
            }
        }
        
        internal static string NetworkWarning_FsoeSlaveAddress {
            get {
                return ResourceManager.GetString("NetworkWarning_FsoeSlaveAddress", resourceCulture);
            }
        }
        
        internal static string NetworkWarning_InputsOutputsRequiredByCipSafety {
            get {
                return ResourceManager.GetString("NetworkWarning_InputsOutputsRequiredByCipSafety", resourceCulture);
            }
        }
        
        internal static string NetworkWarning_InputsOutputsRequiredByFsoe {
            get {
                return ResourceManager.GetString("NetworkWarning_InputsOutputsRequiredByFsoe", resourceCulture);
            }
        }
        
        internal static string ParameterValue_False {
            get {
                return ResourceManager.GetString("ParameterValue_False", resourceCulture);
            }
        }
        
        internal static string ParameterValue_Off {
            get {
                return ResourceManager.GetString("ParameterValue_Off", resourceCulture);
            }
        }
        
        internal static string ParameterValue_On {
            get {
                return ResourceManager.GetString("ParameterValue_On", resourceCulture);
            }
        }
        
        internal static string ParameterValue_True {
            get {
                return ResourceManager.GetString("ParameterValue_True", resourceCulture);
            }
        }
        
        internal static string ProfileDescription {
            get {
                return ResourceManager.GetString("ProfileDescription", resourceCulture);
            }
        }
        
        internal static string RegisterIdentifySubtitle {
            get {
                return ResourceManager.GetString("RegisterIdentifySubtitle", resourceCulture);
            }
        }
        
        internal static string RegisterSubtitle {
            get {
                return ResourceManager.GetString("RegisterSubtitle", resourceCulture);
            }
        }
        
        internal static string ResetWarning_GlobalAutoResetOff {
            get {
                return ResourceManager.GetString("ResetWarning_GlobalAutoResetOff", resourceCulture);
            }
        }
        
        internal static string ResetWarning_GlobalStartResetOff {
            get {
                return ResourceManager.GetString("ResetWarning_GlobalStartResetOff", resourceCulture);
            }
        }
        
        internal static string ResetWarning_ResetDisabledAutoResetOff {
            get {
                return ResourceManager.GetString("ResetWarning_ResetDisabledAutoResetOff", resourceCulture);
            }
        }
        
        internal static string SafeType_Bool {
            get {
                return ResourceManager.GetString("SafeType_Bool", resourceCulture);
            }
        }
        
        internal static string SafeType_Enum {
            get {
                return ResourceManager.GetString("SafeType_Enum", resourceCulture);
            }
        }
        
        internal static string SafeType_Int {
            get {
                return ResourceManager.GetString("SafeType_Int", resourceCulture);
            }
        }
        
        internal static string SafeType_SafeBool {
            get {
                return ResourceManager.GetString("SafeType_SafeBool", resourceCulture);
            }
        }
        
        internal static string SafeType_SafeInt {
            get {
                return ResourceManager.GetString("SafeType_SafeInt", resourceCulture);
            }
        }
        
        internal static string SafeType_Unknown {
            get {
                return ResourceManager.GetString("SafeType_Unknown", resourceCulture);
            }
        }
        
        internal static string SafetyManualCommand_FileOpenError {
            get {
                return ResourceManager.GetString("SafetyManualCommand_FileOpenError", resourceCulture);
            }
        }
        
        internal static string SafetyManualCommand_Title {
            get {
                return ResourceManager.GetString("SafetyManualCommand_Title", resourceCulture);
            }
        }
        
        internal static string SafetyManualCommand_Tooltip {
            get {
                return ResourceManager.GetString("SafetyManualCommand_Tooltip", resourceCulture);
            }
        }
        
        internal static string ScopeCommand_Title {
            get {
                return ResourceManager.GetString("ScopeCommand_Title", resourceCulture);
            }
        }
        
        internal static string ScopeCommand_Tooltip {
            get {
                return ResourceManager.GetString("ScopeCommand_Tooltip", resourceCulture);
            }
        }
        
        internal static string ScopeReconfigQuestion {
            get {
                return ResourceManager.GetString("ScopeReconfigQuestion", resourceCulture);
            }
        }
        
        internal static string SetupSectionTitle {
            get {
                return ResourceManager.GetString("SetupSectionTitle", resourceCulture);
            }
        }
        
        internal static string SignOffInfo_NowInOperatingMode {
            get {
                return ResourceManager.GetString("SignOffInfo_NowInOperatingMode", resourceCulture);
            }
        }
        
        internal static string SignOffSubtitle {
            get {
                return ResourceManager.GetString("SignOffSubtitle", resourceCulture);
            }
        }
        
        internal static string SignOffWarning_CrcsDoNotMatch {
            get {
                return ResourceManager.GetString("SignOffWarning_CrcsDoNotMatch", resourceCulture);
            }
        }
        
        internal static string SignOffWarning_DriveActive {
            get {
                return ResourceManager.GetString("SignOffWarning_DriveActive", resourceCulture);
            }
        }
        
        internal static string SignOffWarning_EnteredFailedState {
            get {
                return ResourceManager.GetString("SignOffWarning_EnteredFailedState", resourceCulture);
            }
        }
        
        internal static string SignOffWarning_FailedToEnterOperatingMode {
            get {
                return ResourceManager.GetString("SignOffWarning_FailedToEnterOperatingMode", resourceCulture);
            }
        }
        
        internal static string SignOffWarning_FailedToEnterOperatingModeWithError {
            get {
                return ResourceManager.GetString("SignOffWarning_FailedToEnterOperatingModeWithError", resourceCulture);
            }
        }
        
        internal static string SignOffWarning_UnknownReason {
            get {
                return ResourceManager.GetString("SignOffWarning_UnknownReason", resourceCulture);
            }
        }
        
        internal static string SignOffWarning_UnsuccessfulReason {
            get {
                return ResourceManager.GetString("SignOffWarning_UnsuccessfulReason", resourceCulture);
            }
        }
        
        internal static string SignoffCommand_Title {
            get {
                return ResourceManager.GetString("SignoffCommand_Title", resourceCulture);
            }
        }
        
        internal static string SignoffCommand_Tooltip {
            get {
                return ResourceManager.GetString("SignoffCommand_Tooltip", resourceCulture);
            }
        }
        
        internal static string SignoffDocument_ColumnHeader_Name {
            get {
                return ResourceManager.GetString("SignoffDocument_ColumnHeader_Name", resourceCulture);
            }
        }
        
        internal static string SignoffDocument_ColumnHeader_Type {
            get {
                return ResourceManager.GetString("SignoffDocument_ColumnHeader_Type", resourceCulture);
            }
        }
        
        internal static string SignoffDocument_ColumnHeader_Value {
            get {
                return ResourceManager.GetString("SignoffDocument_ColumnHeader_Value", resourceCulture);
            }
        }
        
        internal static string SignoffDocument_DeclarationsChapter_DateLabel {
            get {
                return ResourceManager.GetString("SignoffDocument_DeclarationsChapter_DateLabel", resourceCulture);
            }
        }
        
        internal static string SignoffDocument_DeclarationsChapter_Declaration {
            get {
                return ResourceManager.GetString("SignoffDocument_DeclarationsChapter_Declaration", resourceCulture);
            }
        }
        
        internal static string SignoffDocument_DeclarationsChapter_NameLabel {
            get {
                return ResourceManager.GetString("SignoffDocument_DeclarationsChapter_NameLabel", resourceCulture);
            }
        }
        
        internal static string SignoffDocument_DeclarationsChapter_ReportCreatedStatement {
            get {
                return ResourceManager.GetString("SignoffDocument_DeclarationsChapter_ReportCreatedStatement", resourceCulture);
            }
        }
        
        internal static string SignoffDocument_DeclarationsChapter_SerialNumber {
            get {
                return ResourceManager.GetString("SignoffDocument_DeclarationsChapter_SerialNumber", resourceCulture);
            }
        }
        
        internal static string SignoffDocument_DeclarationsChapter_SignedLabel {
            get {
                return ResourceManager.GetString("SignoffDocument_DeclarationsChapter_SignedLabel", resourceCulture);
            }
        }
        
        internal static string SignoffDocument_DeclarationsChapter_Title {
            get {
                return ResourceManager.GetString("SignoffDocument_DeclarationsChapter_Title", resourceCulture);
            }
        }
        
        internal static string SignoffDocument_DigitalSignatureChapter_SignatureStatement {
            get {
                return ResourceManager.GetString("SignoffDocument_DigitalSignatureChapter_SignatureStatement", resourceCulture);
            }
        }
        
        internal static string SignoffDocument_DigitalSignatureChapter_Title {
            get {
                return ResourceManager.GetString("SignoffDocument_DigitalSignatureChapter_Title", resourceCulture);
            }
        }
        
        internal static string SignoffDocument_FileMissingError {
            get {
                return ResourceManager.GetString("SignoffDocument_FileMissingError", resourceCulture);
            }
        }
        
        internal static string SignoffDocument_FileOpenError {
            get {
                return ResourceManager.GetString("SignoffDocument_FileOpenError", resourceCulture);
            }
        }
        
        internal static string SignoffDocument_FileOpenTitle {
            get {
                return ResourceManager.GetString("SignoffDocument_FileOpenTitle", resourceCulture);
            }
        }
        
        internal static string SignoffDocument_FunctionsChapter_SubtitleFormat {
            get {
                return ResourceManager.GetString("SignoffDocument_FunctionsChapter_SubtitleFormat", resourceCulture);
            }
        }
        
        internal static string SignoffDocument_FunctionsChapter_Title {
            get {
                return ResourceManager.GetString("SignoffDocument_FunctionsChapter_Title", resourceCulture);
            }
        }
        
        internal static string SignoffDocument_ModuleChapter_Firmware {
            get {
                return ResourceManager.GetString("SignoffDocument_ModuleChapter_Firmware", resourceCulture);
            }
        }
        
        internal static string SignoffDocument_ModuleChapter_Title {
            get {
                return ResourceManager.GetString("SignoffDocument_ModuleChapter_Title", resourceCulture);
            }
        }
        
        internal static string SignoffDocument_PageTitle {
            get {
                return ResourceManager.GetString("SignoffDocument_PageTitle", resourceCulture);
            }
        }
        
        internal static string SignoffDocument_ParametersChapter_Title {
            get {
                return ResourceManager.GetString("SignoffDocument_ParametersChapter_Title", resourceCulture);
            }
        }
        
        internal static string SignoffDocument_PrintError {
            get {
                return ResourceManager.GetString("SignoffDocument_PrintError", resourceCulture);
            }
        }
        
        internal static string SignoffDocument_PrintTitle {
            get {
                return ResourceManager.GetString("SignoffDocument_PrintTitle", resourceCulture);
            }
        }
        
        internal static string SignoffDocument_UnavailableParametersChapter_Title {
            get {
                return ResourceManager.GetString("SignoffDocument_UnavailableParametersChapter_Title", resourceCulture);
            }
        }
        
        internal static string SignoffDocument_Warning_FailedToAddFunctions {
            get {
                return ResourceManager.GetString("SignoffDocument_Warning_FailedToAddFunctions", resourceCulture);
            }
        }
        
        internal static string SignoffDocument_Warning_FailedToCreateFile {
            get {
                return ResourceManager.GetString("SignoffDocument_Warning_FailedToCreateFile", resourceCulture);
            }
        }
        
        internal static string SignoffDocument_Warning_FailedToFindCurrentConfiguration {
            get {
                return ResourceManager.GetString("SignoffDocument_Warning_FailedToFindCurrentConfiguration", resourceCulture);
            }
        }
        
        internal static string SignoffDocument_Warning_FailedToGetDifferences {
            get {
                return ResourceManager.GetString("SignoffDocument_Warning_FailedToGetDifferences", resourceCulture);
            }
        }
        
        internal static string SignoffDocument_Warning_NewFilePath {
            get {
                return ResourceManager.GetString("SignoffDocument_Warning_NewFilePath", resourceCulture);
            }
        }
        
        internal static string SistemaHelpCommand_FailedToLaunch {
            get {
                return ResourceManager.GetString("SistemaHelpCommand_FailedToLaunch", resourceCulture);
            }
        }
        
        internal static string SistemaHelpCommand_Title {
            get {
                return ResourceManager.GetString("SistemaHelpCommand_Title", resourceCulture);
            }
        }
        
        internal static string SistemaHelpCommand_Tooltip {
            get {
                return ResourceManager.GetString("SistemaHelpCommand_Tooltip", resourceCulture);
            }
        }
        
        internal static string SistemaUtilityCommand_FailedToLaunch {
            get {
                return ResourceManager.GetString("SistemaUtilityCommand_FailedToLaunch", resourceCulture);
            }
        }
        
        internal static string SistemaUtilityCommand_Title {
            get {
                return ResourceManager.GetString("SistemaUtilityCommand_Title", resourceCulture);
            }
        }
        
        internal static string SistemaUtilityCommand_Tooltip {
            get {
                return ResourceManager.GetString("SistemaUtilityCommand_Tooltip", resourceCulture);
            }
        }
        
        internal static string Sistema_NotInstalledGoToWebsite {
            get {
                return ResourceManager.GetString("Sistema_NotInstalledGoToWebsite", resourceCulture);
            }
        }
        
        internal static string StopExecutionCommand_Title {
            get {
                return ResourceManager.GetString("StopExecutionCommand_Title", resourceCulture);
            }
        }
        
        internal static string StopExecutionCommand_Tooltip {
            get {
                return ResourceManager.GetString("StopExecutionCommand_Tooltip", resourceCulture);
            }
        }
        
        internal static string StopExecutionDialogSubtitle {
            get {
                return ResourceManager.GetString("StopExecutionDialogSubtitle", resourceCulture);
            }
        }
        
        internal static string SystemStateDescription0000 {
            get {
                return ResourceManager.GetString("SystemStateDescription0000", resourceCulture);
            }
        }
        
        internal static string SystemStateDescription8000 {
            get {
                return ResourceManager.GetString("SystemStateDescription8000", resourceCulture);
            }
        }
        
        internal static string SystemStateDescription8001 {
            get {
                return ResourceManager.GetString("SystemStateDescription8001", resourceCulture);
            }
        }
        
        internal static string SystemStateDescription8002 {
            get {
                return ResourceManager.GetString("SystemStateDescription8002", resourceCulture);
            }
        }
        
        internal static string SystemStateDescription8003 {
            get {
                return ResourceManager.GetString("SystemStateDescription8003", resourceCulture);
            }
        }
        
        internal static string SystemStateDescription8004 {
            get {
                return ResourceManager.GetString("SystemStateDescription8004", resourceCulture);
            }
        }
        
        internal static string SystemStateDescriptionC001 {
            get {
                return ResourceManager.GetString("SystemStateDescriptionC001", resourceCulture);
            }
        }
        
        internal static string SystemStateDescriptionC002 {
            get {
                return ResourceManager.GetString("SystemStateDescriptionC002", resourceCulture);
            }
        }
        
        internal static string SystemStateDescriptionD000 {
            get {
                return ResourceManager.GetString("SystemStateDescriptionD000", resourceCulture);
            }
        }
        
        internal static string SystemStateDescriptionUnknown {
            get {
                return ResourceManager.GetString("SystemStateDescriptionUnknown", resourceCulture);
            }
        }
        
        internal static string TestModeCloseDialogText {
            get {
                return ResourceManager.GetString("TestModeCloseDialogText", resourceCulture);
            }
        }
        
        internal static string TestModeCloseDialogYesText {
            get {
                return ResourceManager.GetString("TestModeCloseDialogYesText", resourceCulture);
            }
        }
        
        internal static string TestMode_ClosingWithCommsFailure {
            get {
                return ResourceManager.GetString("TestMode_ClosingWithCommsFailure", resourceCulture);
            }
        }
        
        internal static string TestMode_ClosingwithCommsFailureNoText {
            get {
                return ResourceManager.GetString("TestMode_ClosingwithCommsFailureNoText", resourceCulture);
            }
        }
        
        internal static string TestMode_ClosingwithCommsFailureYesText {
            get {
                return ResourceManager.GetString("TestMode_ClosingwithCommsFailureYesText", resourceCulture);
            }
        }
        
        internal static string TextModeCloseDialogNoText {
            get {
                return ResourceManager.GetString("TextModeCloseDialogNoText", resourceCulture);
            }
        }
        
        internal static string ToolDescription {
            get {
                return ResourceManager.GetString("ToolDescription", resourceCulture);
            }
        }
        
        internal static string ToolTitle {
            get {
                return ResourceManager.GetString("ToolTitle", resourceCulture);
            }
        }
        
        internal static string TransferWarning_CommsFailed {
            get {
                return ResourceManager.GetString("TransferWarning_CommsFailed", resourceCulture);
            }
        }
        
        internal static string UnitSymbol_Milliseconds {
            get {
                return ResourceManager.GetString("UnitSymbol_Milliseconds", resourceCulture);
            }
        }
        
        internal static string UnnamedDrive {
            get {
                return ResourceManager.GetString("UnnamedDrive", resourceCulture);
            }
        }
        
        internal static string UploadCommand_Title {
            get {
                return ResourceManager.GetString("UploadCommand_Title", resourceCulture);
            }
        }
        
        internal static string UploadCommand_Tooltip {
            get {
                return ResourceManager.GetString("UploadCommand_Tooltip", resourceCulture);
            }
        }
        
        internal static string UploadState_Progress {
            get {
                return ResourceManager.GetString("UploadState_Progress", resourceCulture);
            }
        }
        
        internal static string UploadState_UploadFailed {
            get {
                return ResourceManager.GetString("UploadState_UploadFailed", resourceCulture);
            }
        }
        
        internal static string UploadState_UploadInProgress {
            get {
                return ResourceManager.GetString("UploadState_UploadInProgress", resourceCulture);
            }
        }
        
        internal static string UploadState_UploadedSuccessfully {
            get {
                return ResourceManager.GetString("UploadState_UploadedSuccessfully", resourceCulture);
            }
        }
        
        internal static string UploadState_ValidationFailed {
            get {
                return ResourceManager.GetString("UploadState_ValidationFailed", resourceCulture);
            }
        }
        
        internal static string UploadSubtitle {
            get {
                return ResourceManager.GetString("UploadSubtitle", resourceCulture);
            }
        }
        
        internal static string UploadSubtitle_UploadConfig {
            get {
                return ResourceManager.GetString("UploadSubtitle_UploadConfig", resourceCulture);
            }
        }
        
        internal static string UploadSubtitle_UploadedConfig {
            get {
                return ResourceManager.GetString("UploadSubtitle_UploadedConfig", resourceCulture);
            }
        }
        
        internal static string UploadWarning_NoParametersToUpload {
            get {
                return ResourceManager.GetString("UploadWarning_NoParametersToUpload", resourceCulture);
            }
        }
        
        internal static string ValidateCompare {
            get {
                return ResourceManager.GetString("ValidateCompare", resourceCulture);
            }
        }
        
        internal static string ValidateConnected {
            get {
                return ResourceManager.GetString("ValidateConnected", resourceCulture);
            }
        }
        
        internal static string ValidateExternalModeFilterTime {
            get {
                return ResourceManager.GetString("ValidateExternalModeFilterTime", resourceCulture);
            }
        }
        
        internal static string ValidateInvalid {
            get {
                return ResourceManager.GetString("ValidateInvalid", resourceCulture);
            }
        }
        
        internal static string ValidateMustHaveOneOrMoreConnections {
            get {
                return ResourceManager.GetString("ValidateMustHaveOneOrMoreConnections", resourceCulture);
            }
        }
        
        internal static string ValidateNoIdentity {
            get {
                return ResourceManager.GetString("ValidateNoIdentity", resourceCulture);
            }
        }
        
        internal static string ValidateNotConnected {
            get {
                return ResourceManager.GetString("ValidateNotConnected", resourceCulture);
            }
        }
        
        internal static string ValidateNotSafeConnected {
            get {
                return ResourceManager.GetString("ValidateNotSafeConnected", resourceCulture);
            }
        }
        
        internal static string ValidatePulsedModeFilterTime {
            get {
                return ResourceManager.GetString("ValidatePulsedModeFilterTime", resourceCulture);
            }
        }
        
        internal static string ValidateSafeIntDivisor {
            get {
                return ResourceManager.GetString("ValidateSafeIntDivisor", resourceCulture);
            }
        }
        
        internal static string ValidateSameConnection {
            get {
                return ResourceManager.GetString("ValidateSameConnection", resourceCulture);
            }
        }
        
        internal static string ValidateWhenForceToSafeConnected {
            get {
                return ResourceManager.GetString("ValidateWhenForceToSafeConnected", resourceCulture);
            }
        }
        
        internal static string ValidateWhenStatusOutputConnected {
            get {
                return ResourceManager.GetString("ValidateWhenStatusOutputConnected", resourceCulture);
            }
        }
        
        internal static string VersionMigration_Analysis_FSoENotAvailable {
            get {
                return ResourceManager.GetString("VersionMigration_Analysis_FSoENotAvailable", resourceCulture);
            }
        }
        
        internal static string VersionMigration_Analysis_FunctionsNotAvailable {
            get {
                return ResourceManager.GetString("VersionMigration_Analysis_FunctionsNotAvailable", resourceCulture);
            }
        }
        
        internal static string VersionMigration_CSVHeaders {
            get {
                return ResourceManager.GetString("VersionMigration_CSVHeaders", resourceCulture);
            }
        }
        
        internal static string VersionMigration_Description {
            get {
                return ResourceManager.GetString("VersionMigration_Description", resourceCulture);
            }
        }
        
        internal static string VersionMigration_Title {
            get {
                return ResourceManager.GetString("VersionMigration_Title", resourceCulture);
            }
        }
        
        internal static string ViewInfo_OfflineOnlyDisabledText {
            get {
                return ResourceManager.GetString("ViewInfo_OfflineOnlyDisabledText", resourceCulture);
            }
        }
        
        internal static string ViewInfo_OnlineOnlyDisabledText {
            get {
                return ResourceManager.GetString("ViewInfo_OnlineOnlyDisabledText", resourceCulture);
            }
        }
        
        internal static string WarningMessage_AlreadyIdentified {
            get {
                return ResourceManager.GetString("WarningMessage_AlreadyIdentified", resourceCulture);
            }
        }
        
        internal static string WarningMessage_AutoResetPreV0103 {
            get {
                return ResourceManager.GetString("WarningMessage_AutoResetPreV0103", resourceCulture);
            }
        }
        
        internal static string WarningMessage_CanRaiseAlarmsInChain {
            get {
                return ResourceManager.GetString("WarningMessage_CanRaiseAlarmsInChain", resourceCulture);
            }
        }
        
        internal static string WarningMessage_CircularPaths {
            get {
                return ResourceManager.GetString("WarningMessage_CircularPaths", resourceCulture);
            }
        }
        
        internal static string WarningMessage_ConfigurationModifiedExternally {
            get {
                return ResourceManager.GetString("WarningMessage_ConfigurationModifiedExternally", resourceCulture);
            }
        }
        
        internal static string WarningMessage_DatumOnPowerUp {
            get {
                return ResourceManager.GetString("WarningMessage_DatumOnPowerUp", resourceCulture);
            }
        }
        
        internal static string WarningMessage_DigitaxSiEtherCatNonConformance {
            get {
                return ResourceManager.GetString("WarningMessage_DigitaxSiEtherCatNonConformance", resourceCulture);
            }
        }
        
        internal static string WarningMessage_DisabledSystemResetIsFunctionReset {
            get {
                return ResourceManager.GetString("WarningMessage_DisabledSystemResetIsFunctionReset", resourceCulture);
            }
        }
        
        internal static string WarningMessage_EncoderDifferencesForOnlineDrive {
            get {
                return ResourceManager.GetString("WarningMessage_EncoderDifferencesForOnlineDrive", resourceCulture);
            }
        }
        
        internal static string WarningMessage_EncoderMSFsCE1 {
            get {
                return ResourceManager.GetString("WarningMessage_EncoderMSFsCE1", resourceCulture);
            }
        }
        
        internal static string WarningMessage_EncoderMSFsPhase2 {
            get {
                return ResourceManager.GetString("WarningMessage_EncoderMSFsPhase2", resourceCulture);
            }
        }
        
        internal static string WarningMessage_FSoEProfileMapping {
            get {
                return ResourceManager.GetString("WarningMessage_FSoEProfileMapping", resourceCulture);
            }
        }
        
        internal static string WarningMessage_FSoEProfileReservedAreMapped {
            get {
                return ResourceManager.GetString("WarningMessage_FSoEProfileReservedAreMapped", resourceCulture);
            }
        }
        
        internal static string WarningMessage_FsoeProfile {
            get {
                return ResourceManager.GetString("WarningMessage_FsoeProfile", resourceCulture);
            }
        }
        
        internal static string WarningMessage_IdentifiedButNoLoginFile {
            get {
                return ResourceManager.GetString("WarningMessage_IdentifiedButNoLoginFile", resourceCulture);
            }
        }
        
        internal static string WarningMessage_IdentityChangeFail {
            get {
                return ResourceManager.GetString("WarningMessage_IdentityChangeFail", resourceCulture);
            }
        }
        
        internal static string WarningMessage_IncompatibleFieldbusFirmware {
            get {
                return ResourceManager.GetString("WarningMessage_IncompatibleFieldbusFirmware", resourceCulture);
            }
        }
        
        internal static string WarningMessage_IncorrectLocalLoginId {
            get {
                return ResourceManager.GetString("WarningMessage_IncorrectLocalLoginId", resourceCulture);
            }
        }
        
        internal static string WarningMessage_IncorrectLoginId {
            get {
                return ResourceManager.GetString("WarningMessage_IncorrectLoginId", resourceCulture);
            }
        }
        
        internal static string WarningMessage_IncorrectRoundTripCode {
            get {
                return ResourceManager.GetString("WarningMessage_IncorrectRoundTripCode", resourceCulture);
            }
        }
        
        internal static string WarningMessage_IncorrectSessionId {
            get {
                return ResourceManager.GetString("WarningMessage_IncorrectSessionId", resourceCulture);
            }
        }
        
        internal static string WarningMessage_InvalidEncoderSetup {
            get {
                return ResourceManager.GetString("WarningMessage_InvalidEncoderSetup", resourceCulture);
            }
        }
        
        internal static string WarningMessage_InvalidFunctions {
            get {
                return ResourceManager.GetString("WarningMessage_InvalidFunctions", resourceCulture);
            }
        }
        
        internal static string WarningMessage_InvalidInputSetup {
            get {
                return ResourceManager.GetString("WarningMessage_InvalidInputSetup", resourceCulture);
            }
        }
        
        internal static string WarningMessage_InvalidInputs {
            get {
                return ResourceManager.GetString("WarningMessage_InvalidInputs", resourceCulture);
            }
        }
        
        internal static string WarningMessage_InvalidNetworkSetup {
            get {
                return ResourceManager.GetString("WarningMessage_InvalidNetworkSetup", resourceCulture);
            }
        }
        
        internal static string WarningMessage_InvalidOutput {
            get {
                return ResourceManager.GetString("WarningMessage_InvalidOutput", resourceCulture);
            }
        }
        
        internal static string WarningMessage_InvalidOutputSetup {
            get {
                return ResourceManager.GetString("WarningMessage_InvalidOutputSetup", resourceCulture);
            }
        }
        
        internal static string WarningMessage_InvalidOutputs {
            get {
                return ResourceManager.GetString("WarningMessage_InvalidOutputs", resourceCulture);
            }
        }
        
        internal static string WarningMessage_InvalidParameterValue {
            get {
                return ResourceManager.GetString("WarningMessage_InvalidParameterValue", resourceCulture);
            }
        }
        
        internal static string WarningMessage_InvalidRequest {
            get {
                return ResourceManager.GetString("WarningMessage_InvalidRequest", resourceCulture);
            }
        }
        
        internal static string WarningMessage_InvalidRequest_Login {
            get {
                return ResourceManager.GetString("WarningMessage_InvalidRequest_Login", resourceCulture);
            }
        }
        
        internal static string WarningMessage_InvalidSystemSetup {
            get {
                return ResourceManager.GetString("WarningMessage_InvalidSystemSetup", resourceCulture);
            }
        }
        
        internal static string WarningMessage_LocalAndModuleLoginsAreDifferent {
            get {
                return ResourceManager.GetString("WarningMessage_LocalAndModuleLoginsAreDifferent", resourceCulture);
            }
        }
        
        internal static string WarningMessage_MaximumFunctionCount {
            get {
                return ResourceManager.GetString("WarningMessage_MaximumFunctionCount", resourceCulture);
            }
        }
        
        internal static string WarningMessage_MismatchVerifyIdentityCode {
            get {
                return ResourceManager.GetString("WarningMessage_MismatchVerifyIdentityCode", resourceCulture);
            }
        }
        
        internal static string WarningMessage_ModuleVersionIsNotSupported {
            get {
                return ResourceManager.GetString("WarningMessage_ModuleVersionIsNotSupported", resourceCulture);
            }
        }
        
        internal static string WarningMessage_NetworkReset {
            get {
                return ResourceManager.GetString("WarningMessage_NetworkReset", resourceCulture);
            }
        }
        
        internal static string WarningMessage_NetworkResetFSoEProfile {
            get {
                return ResourceManager.GetString("WarningMessage_NetworkResetFSoEProfile", resourceCulture);
            }
        }
        
        internal static string WarningMessage_NoConnectedDrive {
            get {
                return ResourceManager.GetString("WarningMessage_NoConnectedDrive", resourceCulture);
            }
        }
        
        internal static string WarningMessage_NoEncoderPositionAvailable {
            get {
                return ResourceManager.GetString("WarningMessage_NoEncoderPositionAvailable", resourceCulture);
            }
        }
        
        internal static string WarningMessage_NoEncoderSpeedAvailable {
            get {
                return ResourceManager.GetString("WarningMessage_NoEncoderSpeedAvailable", resourceCulture);
            }
        }
        
        internal static string WarningMessage_NoInternalSTO {
            get {
                return ResourceManager.GetString("WarningMessage_NoInternalSTO", resourceCulture);
            }
        }
        
        internal static string WarningMessage_NotIdentified {
            get {
                return ResourceManager.GetString("WarningMessage_NotIdentified", resourceCulture);
            }
        }
        
        internal static string WarningMessage_PeripheralFaultResetSystemDisabled {
            get {
                return ResourceManager.GetString("WarningMessage_PeripheralFaultResetSystemDisabled", resourceCulture);
            }
        }
        
        internal static string WarningMessage_PositionRequireSDM {
            get {
                return ResourceManager.GetString("WarningMessage_PositionRequireSDM", resourceCulture);
            }
        }
        
        internal static string WarningMessage_PowerCycleBeforeFactoryReset {
            get {
                return ResourceManager.GetString("WarningMessage_PowerCycleBeforeFactoryReset", resourceCulture);
            }
        }
        
        internal static string WarningMessage_ReservedOutput {
            get {
                return ResourceManager.GetString("WarningMessage_ReservedOutput", resourceCulture);
            }
        }
        
        internal static string WarningMessage_SDMRequiresPosition {
            get {
                return ResourceManager.GetString("WarningMessage_SDMRequiresPosition", resourceCulture);
            }
        }
        
        internal static string WarningMessage_SHISResetRequiresAutoReset {
            get {
                return ResourceManager.GetString("WarningMessage_SHISResetRequiresAutoReset", resourceCulture);
            }
        }
        
        internal static string WarningMessage_SetFsoeIO {
            get {
                return ResourceManager.GetString("WarningMessage_SetFsoeIO", resourceCulture);
            }
        }
        
        internal static string WarningMessage_SetNand1 {
            get {
                return ResourceManager.GetString("WarningMessage_SetNand1", resourceCulture);
            }
        }
        
        internal static string WarningMessage_SystemFailure {
            get {
                return ResourceManager.GetString("WarningMessage_SystemFailure", resourceCulture);
            }
        }
        
        internal static string WarningMessage_Timeout {
            get {
                return ResourceManager.GetString("WarningMessage_Timeout", resourceCulture);
            }
        }
        
        internal static string WarningMessage_TooManyLoginChanges {
            get {
                return ResourceManager.GetString("WarningMessage_TooManyLoginChanges", resourceCulture);
            }
        }
        
        internal static string WarningMessage_TransmitError {
            get {
                return ResourceManager.GetString("WarningMessage_TransmitError", resourceCulture);
            }
        }
        
        internal static string WarningMessage_UnknownFailure {
            get {
                return ResourceManager.GetString("WarningMessage_UnknownFailure", resourceCulture);
            }
        }
        
        internal static string WarningMessage_UserUnitConfigurationHasBeenCorrupted {
            get {
                return ResourceManager.GetString("WarningMessage_UserUnitConfigurationHasBeenCorrupted", resourceCulture);
            }
        }
        
        internal static string WarningMessage_WorstCaseExecutionDuration {
            get {
                return ResourceManager.GetString("WarningMessage_WorstCaseExecutionDuration", resourceCulture);
            }
        }
        
        internal static string WarningMessage_ZeroFunctionCount {
            get {
                return ResourceManager.GetString("WarningMessage_ZeroFunctionCount", resourceCulture);
            }
        }
        
        internal static string resx {
            get {
                return ResourceManager.GetString("resx", resourceCulture);
            }
        }
    }
}
