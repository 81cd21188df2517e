/*
 * Declares a factory that builds the homing freeze configuration view model, handing it a function
 * that looks up a parameter by its name.
 */
using System;

using FenveZa.Parameters;

using RENLEZA.Aoi.ViewModels.PlcCm;

namespace RENLEZA.Aoi.Factories.Controls.HomingFreezeConfigurationControl.ViewModel
{
    public interface IHomingFreezeConfigurationControlViewModelFactory
    {
        IHomingFreezeConfigurationControlViewModel Build(Func<string, IParameter> findParameterByNameFunc);
    }
}
