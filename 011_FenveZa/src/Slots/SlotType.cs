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
        ExpansionCoprocessors = 6
    };
}
