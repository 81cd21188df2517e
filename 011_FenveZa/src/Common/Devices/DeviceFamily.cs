using FenveZa.Devices;

namespace FenveZa.Common.Devices
{
    /// <summary>
    /// Family numbers (classifier Family.Value) under the names callers compare and switch on.
    /// </summary>
    public static class DeviceFamily
    {
        public const int Drives = Products.GT8Family;
        public const int Unidrive = Products.GT8Family;
        public const int Commander = Products.OlympianFamily;
        public const int GPTD = Products.OlympianRefreshFamily;
        public const int SafetyModule = Products.SafetyFamily;
    }
}
