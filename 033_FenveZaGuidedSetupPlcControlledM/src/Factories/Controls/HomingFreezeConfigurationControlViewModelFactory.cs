/*
 * Builds homing freeze configuration control view models, giving each one the shared parameter
 * model and content factories, the parameter helper and the mapper, plus a caller-supplied
 * function that resolves parameters by name.
 */
using System;
using AutoMapper;
using FenveZa.GuidedSetup.PlcControlledMotion.ViewModels;
using FenveZa.GuidedSetup.Shared.Factories;
using FenveZa.GuidedSetup.Shared.Helpers;
using FenveZa.Parameters;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Factories;

namespace FenveZa.GuidedSetup.PlcControlledMotion.Factories.Controls
{
    public sealed class HomingFreezeConfigurationControlViewModelFactory : IHomingFreezeConfigurationControlViewModelFactory
    {
        private readonly IParameterModelFactory _parameterModelFactory;
        private readonly IParameterContentModelFactory _parameterContentModelFactory;
        private readonly IParameterHelper _parameterHelper;
        private readonly IMapper _mapper;

        public HomingFreezeConfigurationControlViewModelFactory(IParameterModelFactory parameterModelFactory, IParameterContentModelFactory parameterContentModelFactory, IParameterHelper parameterHelper, IMapper mapper)
        {
            _parameterModelFactory = parameterModelFactory;
            _parameterContentModelFactory = parameterContentModelFactory;
            _parameterHelper = parameterHelper;
            _mapper = mapper;
        }

        /// <summary>
        /// The passed lookup decides where the control's parameters come from. Initialize runs
        /// after construction and before return, so the control is ready when handed out, and each
        /// call gives a new instance.
        /// </summary>
        public IHomingFreezeConfigurationControlViewModel Build(Func<string, IParameter> findParameterByNameFunc)
        {
            var viewModel = new HomingFreezeConfigurationControlViewModel(_parameterModelFactory, _parameterContentModelFactory, findParameterByNameFunc, _parameterHelper, _mapper);
            viewModel.Initialize();
            return viewModel;
        }
    }
}
