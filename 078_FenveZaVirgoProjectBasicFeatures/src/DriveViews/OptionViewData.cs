using FenveZa.Devices;

namespace FenveZa.Virgo.Project.BasicFeatures.DriveViews
{
    /// <summary>
    /// Option dashboard information container
    /// Contains the navigation pane items and the options
    /// </summary>
    public class OptionViewData : DeviceViewData
    {
        /// <summary>
        /// Launch data for an option module; all behaviour comes from DeviceViewData.
        /// </summary>
        public OptionViewData(IDevice device) : base(device)
        {
        }
    }
}
