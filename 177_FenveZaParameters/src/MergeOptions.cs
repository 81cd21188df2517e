using System;

namespace FenveZa.Parameters
{
    /// <summary>
    /// Switches for merging. The slot-choice values 1, 2 and 4 can be combined with the behaviour
    /// bits.
    /// </summary>
    [Flags]
    public enum MergeOptions
    {
        /// <summary>
        /// No merge options. 
        /// </summary>
        None = 0,

        /// <summary>
        /// Merge parameter values that are contained in the source (file or drive) parameter set.
        /// </summary>
        DriveOnly = 1,

        /// <summary>
        /// Merges the source parameter set with the option slots that match.
        /// </summary>
        DriveAndMatchingOptions = 2,

        /// <summary>
        /// Merge parameter values that are contained in the source (file or drive) parameter set and all of the merge destination's option slots.
        /// This may lead to a merge with a resultant device configuration that is unusable.
        /// </summary>
        DriveAndOptions = 4,

        /// <summary>
        /// Covers bits 1, 2, 4 and 0x4000, so masking with it isolates the slot-choice values,
        /// including DriveAndMatchingOrEmptyOptions.
        /// </summary>
        DriveAndOptionsMask = 0x4007,

        /// <summary>
        /// Parameter propeties such as Visible, ReadOnly and Clonable etc. are not merged with the options.
        /// </summary>
        IgnoreParameterPropertyOverrides = 8,

        /// <summary>
        /// Parameter properties such as Visible, ReadOnly and Clonable etc. are merged only if the file drive and optioncombination in the NV Media Card matches the current drive and option combination.  
        /// </summary>
        MatchParameterPropertyOverrides = 16,

        /// <summary>
        /// Merges without copying parameter values.
        /// </summary>
        DontCopyValues = 32,

        /// <summary>
        /// Merge will only merge parameters that have been modified by the user.
        /// </summary>
        OnlyModifiedByUserValues = 64,

        /// <summary>
        /// Merge will copy parameter visibility properties to the drive.
        /// </summary>
        CopyProperties = 128,

        /// <summary>
        /// Keeps the destination's existing properties.
        /// </summary>
        DontOverwriteProperties = 256,

        /// <summary>
        /// Merge will copy all parameter visibility properties including NoClonable ones to the drive.
        /// </summary>
        IncludeNoCloneProperties = 512,

        /// <summary>
        /// This merges modified menu definitions to the drive.
        /// </summary>
        MergeUserCustomisedMenuDefinitions = 1024,

        /// <summary>
        /// The device configuration is not copied.
        /// </summary>
        DontCopyConfiguration = 2048,

        /// <summary>
        /// Parameters absent from the destination are not added.
        /// </summary>
        DontAddParameters = 4096,

        /// <summary>
        /// Values are normalised during the merge.
        /// </summary>
        NormaliseValues = 8192,

        /// <summary>
        /// Shares bit 2 with DriveAndMatchingOptions, so HasFlag(DriveAndMatchingOptions) is also
        /// true for it.
        /// </summary>
        DriveAndMatchingOrEmptyOptions = 0x4000 | DriveAndMatchingOptions,

        /// <summary>
        /// Name the extensions' connect device (FenveZa.Connect.Extensions.Impl) uses: values of the drive and
        /// matching options go into the parameters that exist; none are added.
        /// </summary>
        UpdateExistingParameters = DriveAndMatchingOptions | DontAddParameters,
        // Names the transfer manager (FenveZa.Services.Transfer.TransferManager) uses.
        DriveSelfOptions = DriveAndMatchingOptions,
        DriveSlotIdentifiers = 0x8000,
        SlotUserCaptionOverrides = 0x10000,
        DriveUserCustomisedCustomMenusIfDefined = MergeUserCustomisedMenuDefinitions,
        // Names the media card manager (FenveZa.Connect.Views.MediaCard) uses: a file with its configuration, values only.
        All = DriveAndOptions,
        Psm = DriveAndMatchingOptions,
        // Names the drive upload and load-file commands and the online resolver (FenveZa.Virgo.Project.Drives) use.
        MergeAll = DriveAndOptions,
        Values = DriveAndOptions,
        Preset = CopyProperties,
        Project = IncludeNoCloneProperties,
        MergeOfflineValuesOnly = DriveAndOptions | DontCopyConfiguration,
        MergeViewCustomMenus = DriveAndOptions,
        MergeDefs = MergeUserCustomisedMenuDefinitions,
        UpdateCustomMenusOnly = DriveAndOptions | DontAddParameters,
        // The custom menus keep the foreign keys and sources their file gives them.
        UseFileMenuForeignKeysAndSources = 0x20000,
        // Names the drive-to-file command (FenveZa.Services.TransferManager.UI) uses: the custom menus; the file's own
        // values kept when menus are merged back into it; only the values the user changed in the project drive;
        // values overwritten and missing parameters added (what a merge does unless told otherwise); block parameters
        // and reference values, which this merge has no separate handling for.
        Menus = MergeUserCustomisedMenuDefinitions,
        OriginalStatus = DontCopyValues,
        FilteredParameters = OnlyModifiedByUserValues,
        OverwriterValues = None,
        AddParameters = None,
        OverwriteBlockParameters = None,
        WithoutReferenceValue = None
    }
}
