/*
 * Holds no state of its own; ChangeConfiguration just raises PropertyChanged with an empty
 * property name.
 */
using RENLEZA.Aoi.ViewModels;

namespace RENLEZA.Aoi.Configuration.S100
{
    public sealed class HeliumConfiguration : BindableBase, IHeliumConfiguration
    {
        public void ChangeConfiguration()
        {
            RaisePropertyChanged(string.Empty);
        }
    }
}
