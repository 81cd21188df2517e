/*
 * Creates homing freeze configuration view models that look up parameters through a
 * name-to-parameter function supplied by the caller. They share the model factories, parameter
 * helper and mapper held by this factory, and Build initializes each view model before returning
 * it.
 */
namespace RENLEZA.Aoi.Factories.Controls.HomingFreezeConfigurationControl.ViewModel
{
    using System;
    using AutoMapper;
    using FenveZa.Parameters;
    using Helpers;
    using ViewModels.PlcCm;

    /// <summary>
    /// Factory for the <see cref="HomingFreezeConfigurationControlViewModel"/> user control.
    /// </summary>
    public class HomingFreezeConfigurationControlViewModelFactory : IHomingFreezeConfigurationControlViewModelFactory
    {
        private readonly IMapper _mapper;
        private readonly IParameterContentModelFactory _parameterContentModelFactory;
        private readonly IParameterHelper _parameterHelper;
        private readonly IParameterModelFactory _parameterModelFactory;

        public HomingFreezeConfigurationControlViewModelFactory(IParameterModelFactory parameterModelFactory, IParameterContentModelFactory parameterContentModelFactory, IParameterHelper parameterHelper, IMapper mapper)
        {
            _parameterModelFactory = parameterModelFactory;
            _parameterContentModelFactory = parameterContentModelFactory;
            _parameterHelper = parameterHelper;
            _mapper = mapper;
        }

        /// <summary>
        /// The lookup function is passed on each call, so each view model can read from a different
        /// parameter source while the other dependencies stay the same.
        /// </summary>
        public IHomingFreezeConfigurationControlViewModel Build(Func<string, IParameter> findParameterByNameFunc)
        {
            // Build homing model.
            var controlViewModel = new HomingFreezeConfigurationControlViewModel(_parameterModelFactory, _parameterContentModelFactory, findParameterByNameFunc, _parameterHelper, _mapper);
            // Initialize runs before the view model is handed back.
            controlViewModel.Initialize();
            return controlViewModel;
        }
    }
}
