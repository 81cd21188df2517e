using FenveZa.Devices;

namespace FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.ViewInfo
{
    /// <summary>
    /// Checks the drive views' ViewInfos share when deciding whether a view applies to a device.
    /// </summary>
    public static class ViewInfoHelper
    {
        /// <summary>
        /// True if the classifier is a LANTERIX drive: classifier 7 or 50 to 68.
        /// </summary>
        public static bool IsLanterixDrive(this IClassifier classifier)
        {
            return classifier.IsOneOf(7, 50, 51, 52, 53, 54, 55, 56, 57, 58, 59, 60, 61, 62, 63, 64, 65, 66, 67, 68);
        }
    }
}
