namespace RENLEZA.Aoi.Models.Ranges
{
    /// <summary>
    /// Digital input modes the S100 control page sets (number chosen: the tree gives none).
    /// </summary>
    public enum DigitalMode
    {
        baActive_High = 0
    }
}
