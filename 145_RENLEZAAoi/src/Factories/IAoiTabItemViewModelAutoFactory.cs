/*
 * Declares a factory that creates an AoiTabItemViewModel without arguments.
 */
using RENLEZA.Aoi.ViewModels;

namespace RENLEZA.Aoi.Factories
{
    public interface IAoiTabItemViewModelAutoFactory
    {
        AoiTabItemViewModel CreateAoiTabItemViewModel();
    }
}
