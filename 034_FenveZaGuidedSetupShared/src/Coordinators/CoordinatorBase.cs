using FenveZa.SDK.Extensions.Controls.GuidedSetup;

namespace FenveZa.GuidedSetup.Shared.Coordinators
{
    /// <summary>
    /// Base of the coordinators: they raise PropertyChanged as their rules decide anew.
    /// </summary>
    public class CoordinatorBase : BindableBase, ICoordinator
    {
    }
}
