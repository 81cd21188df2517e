namespace FenveZa.Virgo.Views.Options.SafetyViews.State
{
    //Error codes mapping from SafetyConfigErrors enum in Safety processor

    /// <summary>
    /// Enumerates the possible result codes from logic validation checks.
    /// </summary>
    enum ValidationCode
    {
        /// <summary>
        /// No errors present in the applied configuration codes.
        /// </summary>
        Success = 0,

        /// <summary>
        /// General logic failure
        ///
        /// <note type="tagging">Safety Config Failure</note>
        /// </summary>
        CyclicCheckFailed = 101,

        /// <summary>
        /// System normal, peripheral functions have exceeded limits
        ///
        /// <note type="tagging">Safety Config Failure</note>
        /// </summary>
        MaxFunctionCountFailed = 102,

        /// <summary>
        /// General logic failure
        ///
        /// <note type="tagging">Safety Config Failure</note>
        /// </summary>
        FunctionValidationFailed = 105,

        /// <summary>
        /// Function loop is too long
        ///
        /// <note type="tagging">Safety Config Failure</note>
        /// </summary>
        FunctionCalculatedExecutionTimeOverLimit = 106,

        /// <summary>
        /// Boundary definition of an input failed an internal check
        ///
        /// <note type="tagging">Safety Config Failure</note>
        /// </summary>
        InputSetupFailed = 200,

        /// <summary>
        /// Boundary definition of an output failed an internal check
        ///
        /// <note type="tagging">Safety Config Failure</note>
        /// </summary>
        OutputSetupFailed = 300,

        /// <summary>
        /// Fieldbus boundary definition check failed
        ///
        /// <note type="tagging">Safety Config Failure</note>
        /// </summary>
        NetworkSetupFailed = 400,

        /// <summary>
        /// Falls within the 400 range used for network setup.
        /// </summary>
        NetworkSetupIncompatibleFieldbusFirmware = 410,

        /// <summary>
        /// General system check failure, i.e. speeds/positions/delta times/etc...
        ///
        /// <note type="tagging">Safety Config Failure</note>
        /// </summary>
        SystemSetupFailed = 500,

        /// <summary>
        /// Any standalone internal encoder check failed
        ///
        /// <note type="tagging">Safety Config Failure</note>
        /// </summary>
        EncoderSetupFailed = 600,

        /// <summary>
        /// Class 4 logic is running more logic than the safety processor can handle
        ///
        /// <note type="tagging">Safety Config Failure</note>
        /// </summary>
        ScopeSetupFailed = 610,

        /// <summary>
        /// An encoder check between safety and drive has failed
        ///
        /// <note type="tagging">Safety Config Failure</note>
        /// </summary>
        EncoderDifferencesForOnlineDrive = 610,

        /// <summary>
        /// Some general fail case, i.e. particular instance where processor
        /// doesn't know what to do with the assigned data, this is not a pretty
        /// situation!
        ///
        /// <note type="tagging">Safety Config Failure</note>
        /// </summary>
        SystemFailed = 700,

        /// <summary>
        /// Particular failure case for the saving of FSoE security configuration.
        ///
        /// <note type="tagging">Safety Config Failure</note>
        /// </summary>
        SystemSaveFailed = 701,

        /// <summary> Invalid configuration observed in safety processor... </summary>
        ModuleConfigurationInvalid = 800,

        /// <summary> Invalid firmware version for safety processor... </summary>
        IncompatibleDriveFirmware = 810,
    }
}
