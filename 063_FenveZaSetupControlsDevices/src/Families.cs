using FenveZa.Devices;

namespace FenveZa.Setup.Controls.Devices
{
    /// <summary>
    /// Option family numbers as Products.IsFamily takes them.
    /// </summary>
    internal static class Families
    {
        public const int SafetyController = Products.SafetyFamily;
    }
}
