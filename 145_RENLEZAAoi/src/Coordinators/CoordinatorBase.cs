using RENLEZA.Aoi.ViewModels;

namespace RENLEZA.Aoi.Coordinators
{
    /// <summary>
    /// Coordinator base class. It provides base class functionality for creating coordinator.
    /// </summary>
    public class CoordinatorBase : BindableBase
    {
    }
}
