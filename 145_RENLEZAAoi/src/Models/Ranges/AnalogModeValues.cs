namespace RENLEZA.Aoi.Models.Ranges
{
    /// <summary>
    /// Analog input modes the S100 control page sets (numbers chosen: the tree gives none; 0 is the mode it writes as 0).
    /// </summary>
    public enum AnalogModeValues
    {
        baSign_Protected = 1,
        bWindow_Protected = 2
    }
}
