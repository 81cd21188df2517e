namespace FenveZa.Slots
{
    /// <summary>
    /// Type of slot
    /// </summary>
    public enum SlotType
    {
        // Inactive slot due to device not actually having slot
        Disabled = 0,
        // User changeable slot (push to pull out module)
        User,
        // Internal slot (with pullout tabs)
        Internal,
        // Kinds the guided setups (FenveZa.GuidedSetup.Shared) tell apart.
        None = Disabled,
        CompactSlot = 3,
        IsengardOptionModule = 4,
        // A slot with no hardware behind it (the parameter file service leaves such slots alone).
        Software = 5,
        // A slot holding an expansion module with its own processor (088 counts these for menus 15 up).
        ExpansionCoprocessors = 6,
        // Names the drive factory and Ethernet context (FenveZa.Virgo.Project.Drives) use.
        Unavailable = Disabled,
        Onboard = Internal,
        Connected = 7,
        Required = 8,
        // An option module slot and a motor slot (the drive dashboards, 094, caption option slots and give
        // motor slots no menu).
        Option = 9,
        Motor = 10,
        // Names the project overview (FenveZa.Connect.Views.ProjectOverview) uses on the drive side, as its project side
        // names them: the user slot (always shown), an option slot, no slot, and a module slot (never shown).
        BuiltIn = User,
        Compatible = Option,
        Empty = Disabled,
        Module = 11,
        // The name the drive setup tools (FenveZa.Setup.Workspaces.DriveSetup) use for an option slot the user can fill.
        Standard = User,
        // Names the AOI guided setup (145) uses: the user option slots (A) and the internal slot (B) that may hold the PLC communication module, and a slot with no hardware.
        A = User,
        B = Internal,
        Missing = Disabled,
        // Slots the parameter file editor (FenveZa.Virgo.UI.Views.ParameterFileEditor) shows only when something is required in them.
        SafetyFixed = 12,
        Primary = 13,
        // The slot of the drive's onboard Ethernet the firmware transfer (FenveZa.Virgo.Drive.FirmwareTransfer)
        // sends an Ethernet image to (value chosen).
        Ethernet = 14
    };
}
