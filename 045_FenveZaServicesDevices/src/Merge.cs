using System;

namespace FenveZa.Services.Devices
{
    [Flags]
    public enum MergeOptions
    {
        /// <summary>
        /// Default options for the merge method
        /// </summary>
        None = 0x0000,


        /// <summary>
        /// Merge only the drive and not any options
        /// </summary>
        DriveOnly = 0x0001,

        /// <summary>
        /// Merge drive and compatible options
        /// </summary>
        DriveAndMatchingOptions =0x0002,

        /// <summary>
        /// Merge drive and any option, even if no corresponding optiuon currently exists on the target drive.
        /// If an option does not exist on the target drive, a new one will become added ready to merge.
        /// </summary>
        DriveAndOptions =0x0004,

        /// <summary>
        /// Covers the three scope bits and 0x4000, so masking with it isolates the merge scope from
        /// the other flags.
        /// </summary>
        DriveAndOptionsMask = DriveOnly | DriveAndMatchingOptions | DriveAndOptions | 0x4000,

        /// <summary>
        /// Do not copy the parameter property overrides from the source drive. On by default.
        /// </summary>
        IgnoreParameterPropertyOverrides = 0x0008,

        /// <summary>
        /// Only copy the parameter property overrides from the source drive that already have an override on the target drive.
        /// This will change both the caption and tooltip of existng parameters where the mnemonic representation matches.
        /// </summary>
        MatchParameterPropertyOverrides = 0x0010,

        /// <summary>
        /// The flags from here on are independent bits that can be combined with any scope.
        /// </summary>
        DontCopyValues = 0x0020,

        OnlyModifiedByUserValues = 0x0040,

        CopyProperties = 0x0080,

        DontOverwriteProperties = 0x0100,

        IncludeNoCloneProperties = 0x0200,

        /// <summary>
        /// Specifies that user changes to a menu in the source 
        /// drive should be applied to the target drive.
        /// </summary>
        MergeUserCustomisedMenuDefinitions = 0x0400,

        DontCopyConfiguration = 0x0800,

        DontAddParameters = 0x1000,

        NormaliseValues = 0x2000,

        /// <summary>
        /// Sets the DriveAndMatchingOptions bit plus 0x4000, so a test for DriveAndMatchingOptions
        /// alone is also true for this value.
        /// </summary>
        DriveAndMatchingOrEmptyOptions = DriveAndMatchingOptions | 0x4000
    }


    /// <summary>
    /// Same values as CompareResults, member by member.
    /// </summary>
    public enum MergeResults
    {
        /// <summary>
        /// Merge was successful
        /// </summary>
        Ok = 0,
        /// <summary>
        /// Merge failed because drives could not be merged for eg a servo vs RFC.
        /// </summary>
        DeviceMismatch = 1,
        /// <summary>
        /// Merge failed because slots did not match
        /// </summary>
        SlotMismatch = 2,
        /// <summary>
        /// Generic failure
        /// </summary>
        Failed = 3
    }
}
