/*
 * Supplies the speed setup page with acceleration and speed limit parameter models and decides
 * whether speed limits apply. The decision reads the cached reference configuration parameter. The
 * constructor subscribes to that parameter's changes, so the page is told to re-read
 * SpeedLimitConfigurationApplicable whenever the parameter's value moves. Model lists are built on
 * first request and reused afterwards.
 */
using System.Collections.Generic;
using FenveZa.GuidedSetup.FastStart.Fields.Control;
using FenveZa.GuidedSetup.FastStart.Fields.Speed;
using FenveZa.GuidedSetup.Shared.Coordinators;
using FenveZa.Parameters;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Factories;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Models;
using FenveZa.SDK.Extensions.Controls.GuidedSetup.Repositories;

namespace FenveZa.GuidedSetup.FastStart.Coordinators
{
    public class SpeedSetupCoordinator : CoordinatorBase, ISpeedSetupCoordinator
    {
        private readonly IParameterModelFactory _parameterModelFactory;
        private readonly IParameter _referenceConfigurationParameter;
        private IEnumerable<IParameterModel> _accelerationRateModels;
        private IEnumerable<IParameterModel> _speedLimitModels;

        public SpeedSetupCoordinator(
            IParameterModelFactory parameterModelFactory,
            ICachedParameterRepository cachedParameterRepository)
        {
            _parameterModelFactory = parameterModelFactory;
            _referenceConfigurationParameter = cachedParameterRepository.Parameter(ReferenceConfigurationField.ReferenceConfiguration);
            _referenceConfigurationParameter.PropertyChanged += ReferenceConfigurationParameterOnPropertyChanged;
        }

        private void ReferenceConfigurationParameterOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only Value changes affect applicability; notifications for any other property of the
            // parameter are ignored.
            if (Equals(e.PropertyName, nameof(IParameter.Value)))
            {
                RaisePropertyChanged(nameof(SpeedLimitConfigurationApplicable));
            }
        }

        /// <summary>
        /// Built by the factory on first access and cached in the field, so every later read
        /// returns the same sequence.
        /// </summary>
        public IEnumerable<IParameterModel> AccelerationRateModels =>
            _accelerationRateModels ??= _parameterModelFactory.Build<AccelerationField>();

        /// <summary>
        /// True for any reference configuration value except 0x4; for example 0x4 gives false,
        /// while 0x3 or 0x5 gives true.
        /// </summary>
        public bool SpeedLimitConfigurationApplicable =>
            _referenceConfigurationParameter.Value.AsInt != 0x4;

        public IEnumerable<IParameterModel> SpeedLimitModels =>
            _speedLimitModels ??= _parameterModelFactory.Build<SpeedLimitField>();
    }
}
