/*
 * Scope view entry offered only for devices that the base class's elevator-drive check accepts,
 * with the elevator tool title and its own view id; NonShared gives each import a separate
 * instance.
 */
namespace FenveZa.Virgo.UI.Views.Scope.ViewInfo
{
    using System.ComponentModel.Composition;
    using Virgo.UI.Views.Scope.Strings;

    /// <summary>
    /// Implements ScopeViewInfo for ELV and VFL products.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ElevatorScopeViewInfo : ScopeViewInfo
    {
        public ElevatorScopeViewInfo()
        {
            Text = SR.ToolTitleForElevator;
        }

        public override string ViewId
        {
            get { return "Virgo.UI.Views.Elevator.Scope"; }
        }

        public override bool IsViewApplicableForDevice(Devices.IDevice device)
        {
            return IsElevatorDrive(device);
        }
    }
}
