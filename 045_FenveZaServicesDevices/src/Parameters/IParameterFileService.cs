namespace FenveZa.Services.Devices.Parameters
{
    using FenveZa.Devices;
    using FenveZa.Parameters;
    using System;

    /// <summary>
    /// Bit flags that can be combined with bitwise OR, so each plain member must use its own power
    /// of two.
    /// </summary>
    [Flags]
    public enum ParameterFileLoadOptions
    {
        /// <summary>
        /// No flags set, which means no prompts, no dialogs and no skipped checks.
        /// </summary>
        None = 0,

        /// <summary>
        /// Bit 0, value 1.
        /// </summary>
        AskUserToConfirmLoad = 1 << 0,

        /// <summary>
        /// Bit 1, value 2.
        /// </summary>
        ShowSuccessDialog = 1 << 1,

        /// <summary>
        /// Bit 2, value 4; together with ShowSuccessDialog it gives ShowResultDialog, value 6.
        /// </summary>
        ShowFailureDialog = 1 << 2,

        /// <summary>
        /// ShowSuccessDialog | ShowFailureDialog
        /// </summary>
        ShowResultDialog = ShowSuccessDialog | ShowFailureDialog,

        /// <summary>
        /// Bit 3, value 8.
        /// </summary>
        SkipConversionCheck = 1 << 3,
        
        /// <summary>
        /// Bit 4, value 16.
        /// </summary>
        RelaxDerivativeCheck = 1 << 4,

        /// <summary>
        /// Bit 5, value 32.
        /// </summary>
        DefaultDevice = 1 << 5,

        /// <summary>
        /// Bit 6, value 64; any new flag must start at 1 &lt;&lt; 7 so it does not clash with this
        /// one.
        /// </summary>
        DefaultDeviceIfFullOrDfdFile = 1 << 6,

        /// <summary>
        /// ShowSuccessDialog | ShowFailureDialog
        /// </summary>
        Default = ShowResultDialog,

        // The names the loaders (054 and its callers) use for the flags above.
        ConfirmOnLoad = AskUserToConfirmLoad,
        ShowDialogOnLoadSuccess = ShowSuccessDialog,
        ShowMessageDialogOnError = ShowFailureDialog,
        ForbidLegacyFileLoad = SkipConversionCheck,
        IgnoreDeviceClassifier = RelaxDerivativeCheck,
        LoadDefaultsAfterLoading = DefaultDevice,
        LoadDefaultsAfterLoadingIfFactoryFile = DefaultDeviceIfFullOrDfdFile,
        // Names the load-file command (FenveZa.Virgo.Project.Drives) uses: results shown, values loaded over a defaulted drive.
        DialogDisplayMode = ShowResultDialog,
        MergeWithEmptyDrive = DefaultDevice,
    }

    /// <summary>
    /// The outcome of loading a parameter file into a device; Ok is the first member, so it is also
    /// the default value of 0.
    /// </summary>
    public enum ParameterFileLoadResult
    {
        /// <summary>
        /// The only value that means the load succeeded; a result of
        /// default(ParameterFileLoadResult) also reads as Ok.
        /// </summary>
        Ok,
        /// <summary>
        /// The first failure value; new members should go after UserCancelled so the numbers of the
        /// existing values stay the same.
        /// </summary>
        FileNotFound,
        /// <summary>
        /// The file was found, but it is not a valid parameter file.
        /// </summary>
        FileInvalid,
        /// <summary>
        /// The file was meant for a different device.
        /// </summary>
        DeviceMismatch,
        /// <summary>
        /// The slot layout of the file does not match the target device.
        /// </summary>
        SlotMismatch,
        /// <summary>
        /// The operation did not finish in time.
        /// </summary>
        Timeout,
        /// <summary>
        /// The failure fits none of the other values.
        /// </summary>
        GeneralFail,
        /// <summary>
        /// The user declined the load, so this is a cancellation and not an error.
        /// </summary>
        UserCancelled,

        // The names the loaders (054 and its callers) use for the results above.
        Success = Ok,
        InvalidParameterFile = FileInvalid,
        IncompatibleTarget = DeviceMismatch,
        Failed = GeneralFail,
        Cancelled = UserCancelled
    }

    /// <summary>
    /// Creates, checks, converts and loads parameter files for devices. The load methods return a
    /// result code and pass error text back through an out parameter.
    /// </summary>
    public interface IParameterFileService
    {
        /// <summary>
        /// Creates an empty parameter file, this file will have a generic cmd2 section and undefined device / slot combination and no blocks
        /// </summary>
        /// <returns></returns>
        IParameterFile CreateEmptyParameterFile();

        /// <summary>
        /// Determines whether the specified file is a valid parameter file.
        /// </summary>
        /// <param name="file">The file.</param>
        /// <returns><c>true</c> if valid; otherwise, <c>false</c>.</returns>
        bool IsValidParameterFile(string file);

        /// <summary>
        /// Loads the parameter file (preview).
        /// </summary>
        /// <param name="file">The file.</param>
        /// <param name="allowLegacy">if set to <c>true</c> legacy device data will be used if the device data can not be found.</param>
        /// <param name="targetDrive">The target drive.</param>
        /// <returns></returns>
        IParameterFile LoadParameterFile(string file, bool allowLegacy = false, IDrive targetDrive = null);

        /// <summary>
        /// Creates the device from specified parameter file.
        /// </summary>
        /// <param name="file">The file.</param>
        /// <returns></returns>
        IDevice CreateDeviceFromParameterFile(string file);

        /// <summary>
        /// Creates the device from specified parameter file and return the loaded parameter file.
        /// </summary>
        /// <param name="file">The file.</param>
        /// <param name="parameterFile">The loaded parameter file.</param>
        /// <returns></returns>
        IDevice CreateDeviceFromParameterFile(string file, out IParameterFile parameterFile);

        /// <summary>
        /// Creates a parameter file from the given device.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns></returns>
        IParameterFile CreateParameterFileFromDevice(IDevice device);

        /// <summary>
        /// Determines whether the specified parameter file requires conversion.
        /// </summary>
        /// <param name="parameterFile">The parameter file.</param>
        /// <param name="targetDevice">The target device.</param>
        /// <param name="userPrompt">Prompt for user, only used if file must be converted</param>
        bool RequiresConversion(IParameterFile parameterFile, IDevice targetDevice, out string userPrompt);

        /// <summary>
        /// Converts the specified parameter file.
        /// </summary>
        /// <param name="parameterFile">The parameter file.</param>
        /// <param name="targetDevice">The target device.</param>
        /// <returns></returns>
        IParameterFile Convert(IParameterFile parameterFile, IDevice targetDevice);

        /// <summary>
        /// Loads the parameter file into device.
        /// </summary>
        /// <param name="file">The file.</param>
        /// <param name="targetDevice">The target device.</param>
        /// <param name="mergeOptions">The merge options.</param>
        /// <param name="loadOptions">The load options.</param>
        /// <param name="errorMessage">The error message.</param>
        ParameterFileLoadResult LoadParameterFileIntoDevice(string file, IDevice targetDevice, MergeOptions mergeOptions, ParameterFileLoadOptions loadOptions, out string errorMessage);

        /// <summary>
        /// Loads the parameter file into device.
        /// </summary>
        /// <param name="file">The file.</param>
        /// <param name="targetDevice">The target device.</param>
        /// <param name="mergeOptions">The merge options.</param>
        /// <param name="loadOptions">The load options.</param>
        /// <param name="errorMessage">The error message.</param>
        ParameterFileLoadResult LoadParameterFileIntoDevice(IParameterFile file, IDevice targetDevice, MergeOptions mergeOptions, ParameterFileLoadOptions loadOptions, out string errorMessage);
    }
}
