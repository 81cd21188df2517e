using System;

namespace FenveZa.Parameters
{
    /// <summary>
    /// Bits combine: ValueAndOverriddenStrings (0x3) is exactly Value (0x1) plus OverriddenStrings
    /// (0x2), so test each flag with a bitwise AND, not with equality.
    /// </summary>
    [Flags]
    public enum ParameterSerialisationOptions
    {
        /// <summary>
        /// Only the parameter value is serialised, as a string.
        /// </summary>
        Value = 0x1,
        /// <summary>
        /// The parameter value and the overridden strings containing information about what the value means.
        /// </summary>
        ValueAndOverriddenStrings = 0x3,
        /// <summary>
        /// Only the overridden information about what the value means.
        /// </summary>
        OverriddenStrings = 0x2,
        /// <summary>
        /// A full serialisation of the parameter definition as well as the value.
        /// </summary>
        Definition = 0x4,
        /// <summary>
        /// A full serialisation of the parameter definition as well as the value, but only for parameters that can be customised
        /// in the device's user menu.
        /// </summary>
        DefinitionsForUserCustomisedMenus = 0x8,
        /// <summary>
        /// A full serialisation of the default parameter definition in the current language as well as the value.
        /// </summary>
        DisplayValue = 0x10,
        // The options below are the ones the XML parameter files of FenveZa.Parameters (176) read.
        /// <summary>Part of a device serializer's default options.</summary>
        IgnoreClonable = 0x20,
        /// <summary>Part of a device serializer's default options.</summary>
        ExcludeValueStatements = 0x40,
        /// <summary>Default option of a raw file conversion to XML.</summary>
        IncludeDefaultOptional = 0x80,
        /// <summary>A raw file conversion to XML that takes nothing from the reference parameter set.</summary>
        Minimal = 0x100,
        /// <summary>The parameter is written whatever its state; the device serializer sets it for each parameter it writes.</summary>
        ForceInclude = 0x200,
        /// <summary>The options under which a parameter's value is written.</summary>
        Various = ForceInclude,
        /// <summary>Limits, default, format and attributes are written as the comms layer reads them.</summary>
        ForceCommsFormat = 0x400,
        /// <summary>The display value is written beside the value.</summary>
        SaveDisplayValue = 0x800,
        /// <summary>Definitions of user-customised parameters are written.</summary>
        UserDefinedPars = 0x1000,
        /// <summary>With ForceCommsFormat: the file goes to a comms module, so captions are written only when overridden.</summary>
        DownloadToCommsModule = 0x2000,
        /// <summary>Every field of each used menu is written.</summary>
        WriteAllMenuFields = 0x4000,
        /// <summary>With WriteAllMenuFields: the fields are written for customisable and user-customised menus too.</summary>
        ForceIncludeMenuFields = 0x8000,
        /// <summary>Caption and keypad fields of user-customised menus are written, with their CRC and version.</summary>
        WriteMenuCrcAndVersion = 0x10000,
        /// <summary>Set on the custom-menu parameter file a parameter database builds.</summary>
        OmitDefaults = 0x20000,
        // The name the custom menu extractor (FenveZa.Services.Parameters.ParameterManager) uses.
        MenuParameterRelays = DefinitionsForUserCustomisedMenus,
        // Names the transfer manager (FenveZa.Services.Transfer.TransferManager) uses.
        IgnoreParameters = 0x40000,
        AllMenus = WriteAllMenuFields,
        // Written with a drive added to a project (FenveZa.Virgo.Project.Drives): its identity and its TwinCAT map and value references.
        Identity = 0x80000,
        TwinCATMap = 0x100000,
        TwincatValueReferences = 0x200000,
        // The parameter file editor (FenveZa.Virgo.UI.Views.ParameterFileEditor): option modules are saved under their own slot numbers.
        MatchSlotForOptionModules = 0x400000,
        // The drive-to-file command (FenveZa.Services.TransferManager.UI): the file's own path is not written into it.
        ExcludeFullPath = 0x800000
    }
}
