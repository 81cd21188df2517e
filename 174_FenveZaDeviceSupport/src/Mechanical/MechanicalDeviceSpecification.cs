using System;

namespace FenveZa.DeviceSupport.Mechanical
{
    /// <summary>
    /// Whether a mechanical device entry is the maker's (System, read from device support data as
    /// CT) or the user's own (Custom, read from the save path as User).
    /// </summary>
    [Flags]
    public enum MechanicalDeviceSpecification
    {
        None = 0,
        Custom = 1,
        System = 2,
        User = Custom,
        CT = System
    }
}
