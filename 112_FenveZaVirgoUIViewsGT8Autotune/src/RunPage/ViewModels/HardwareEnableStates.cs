/*
 * Five hardware enable states with fixed int values from 0 to 4, given explicitly so that each
 * name keeps its number if the members are reordered.
 */
using FenveZa.Virgo.UI.Views.GT8.Autotune.Strings;
using FenveZa.Virgo.UI.Views.GT8.DriveViewCommon.Enums;

namespace FenveZa.Virgo.UI.Views.GT8.Autotune.RunPage.ViewModels
{
    [EnumTypeDisplayNames(typeof(HardwareEnableStates))]
    public enum HardwareEnableState : int
    {
        DisablePriorToStart = 0,
        EnableToStart = 1,
        Enabled = 2,
        DisableToFinish = 3,
        Disabled = 4
    }
}
