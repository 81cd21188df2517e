using FenveZa.Common.Devices;
using FenveZa.Devices;

namespace FenveZa.Setup.Workspaces.DriveSetup.Tools.Options.EtherCAT
{
    /// <summary>
    /// The drive family the EtherCAT stop/fault behaviour view offers the easy stop for, as IFamily.Value gives it:
    /// the Unidrive drives, which Products puts in the GT8 family.
    /// </summary>
    internal static class Family
    {
        internal const int Unidrive = Products.GT8Family;
    }

    /// <summary>
    /// The drive modes the EtherCAT stop/fault behaviour view offers the easy stop in, as IMode.Value gives them.
    /// </summary>
    internal static class Mode
    {
        internal const long OpenLoop = (long)DriveModes.OpenLoop;
        internal const long RegenUnit = (long)DriveModes.Regen;
    }
}
