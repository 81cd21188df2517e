namespace RENLEZA.Aoi.Enums
{
    /// <summary>
    /// The S100 reference configuration read as a mode: Speed is the all-presets configuration (4, as the control page
    /// takes every preset selector for it), for which the speed page asks no speed limits, as 032's copy of the page.
    /// </summary>
    public enum ReferenceConfigurationMode
    {
        Speed = 4
    }
}
