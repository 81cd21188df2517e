namespace RENLEZA.Aoi.Models.Ranges
{
    /// <summary>
    /// Activation modes of a digital input/output the S100 control page sets (number chosen: the tree gives none).
    /// </summary>
    public enum ActivationModeValues
    {
        Active_Low = 1
    }
}
