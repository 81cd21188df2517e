namespace FenveZa.Virgo.Common.DriveControls.ParameterListings
{
    /// <summary>
    /// Held by the listing view model; the tree shows no member of it in use.
    /// </summary>
    public class DataGridContextHelper
    {
    }
}
