/*
 * Contract for a configuration whose only operation is announcing a change.
 */
using System.ComponentModel;

namespace RENLEZA.Aoi.Configuration.S100
{
    public interface IHeliumConfiguration : INotifyPropertyChanged
    {
        void ChangeConfiguration();
    }
}
