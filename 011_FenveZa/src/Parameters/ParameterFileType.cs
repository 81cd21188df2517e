namespace FenveZa.Parameters
{
    /// <summary>
    /// Defines the type of parameter file
    /// </summary>
    public enum ParameterFileType
    {
        /// <summary>
        /// Full
        /// </summary>
        Full,

        /// <summary>
        /// Macro parameter set
        /// </summary>
        Macro,

        /// <summary>
        /// Difference from default parameter set
        /// </summary>
        DifferenceFromDefault,

        /// <summary>
        /// Definition
        /// </summary>
        /// <remarks>
        /// Only used within the class
        /// </remarks>
        Definition,

        /// <summary>
        /// Set to 100 so that adding new file types after Definition does not collide with this
        /// marker.
        /// </summary>
        NotSpecified = 100,
        // File types the XML and raw parameter files of FenveZa.Parameters use; the type is saved
        // by name.
        /// <summary>No type given.</summary>
        None = -1,
        /// <summary>A whole parameter set converted from a raw parameter file.</summary>
        Standard = 4,
        /// <summary>A drive's parameter set, with its options.</summary>
        Drive = 5,
        /// <summary>An option module's parameter set.</summary>
        Module = 6,
        /// <summary>A parameter set merged with whole-device matching.</summary>
        Normal = 7,
        /// <summary>A RAM-to-ROM parameter set.</summary>
        RamToRom = 8
        ,
        // Files device support (FenveZa.DeviceSupport) makes from a device.
        Project = 101,
        Snapshot = 102,
        System = 103,
        // Files the parameter listings (088) send chosen parameters to: macro and custom list files.
        ModifiedParameters = 104,
        // Names the transfer manager (FenveZa.Services.Transfer.TransferManager) uses: a drive's binary (USB flash) file, a single drive-tool file, and the file an advanced upload fills.
        Binary = 105,
        SingleFile = 106,
        CommissioningFile = 107,
        // Drive modes a media card parameter file header names (FenveZa.Services.MediaCard.MediaCardFileInfo).
        Application = 108,
        AnyDevice = 109,
        DeviceData = 110,
        TypedDevice = 111,
        // The list file the parameter file editor (FenveZa.Virgo.UI.Views.ParameterFileEditor) shows as one all-parameters page.
        List = 112,
        // The safety module backup file (FenveZa.Virgo.Views.Options.SafetyViews, value chosen).
        PRM = 113
    }

}
