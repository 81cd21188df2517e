using System.ComponentModel;

namespace RENLEZA.Aoi.Coordinators
{
    /// <summary>
    /// A coordinator: it holds the rules of one setup page, the models its fields bind to and
    /// whether each part of the page applies.
    /// </summary>
    public interface ICoordinator : INotifyPropertyChanged
    {
    }
}
