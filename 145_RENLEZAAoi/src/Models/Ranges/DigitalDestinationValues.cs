namespace RENLEZA.Aoi.Models.Ranges
{
    /// <summary>
    /// Destinations of a digital input the S100 control page routes (numbers chosen: the tree gives none).
    /// </summary>
    public enum DigitalDestinationValues
    {
        PresetSpeedSelector_Bit0 = 1,
        PresetSpeedSelector_Bit1 = 2,
        JogSelector = 3
    }
}
