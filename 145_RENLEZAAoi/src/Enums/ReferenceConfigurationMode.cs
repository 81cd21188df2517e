namespace RENLEZA.Aoi.Enums
{
    /// <summary>
    /// The S100 reference configuration read as a mode: Speed is the plain speed reference, for which the speed page
    /// asks no speed limits (number chosen: the tree gives none; no ReferenceConfigurationValues member has it).
    /// </summary>
    public enum ReferenceConfigurationMode
    {
        Speed = 0
    }
}
