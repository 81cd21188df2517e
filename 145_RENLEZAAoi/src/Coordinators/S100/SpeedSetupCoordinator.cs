/*
 * Supplies the S100 speed setup screen with acceleration and speed limit parameter models, each
 * built on first read and cached. It also reports whether speed limit configuration applies, based
 * on the reference configuration parameter, and re-raises that flag whenever the parameter's Value
 * changes.
 */
using System.Collections.Generic;
using System.ComponentModel;
using RENLEZA.Aoi.Enums;
using RENLEZA.Aoi.Fields.S100.Control;
using RENLEZA.Aoi.Fields.S100.Speed;
using RENLEZA.Aoi.Factories;
using RENLEZA.Aoi.Models;
using RENLEZA.Aoi.Repositories;
using FenveZa.Parameters;

namespace RENLEZA.Aoi.Coordinators.S100
{
    public class SpeedSetupCoordinator : CoordinatorBase, ISpeedSetupCoordinator
    {
        #region Variables

        private readonly IParameterModelFactory _parameterModelFactory;
        /// <summary>
        /// Fetched once in the constructor; the subscription below throws if the repository returns
        /// null.
        /// </summary>
        private readonly IParameter _referenceConfigurationParameter;

        private IEnumerable<IParameterModel> _accelerationRateModels;
        private IEnumerable<IParameterModel> _speedLimitModels;

        #endregion
        #region Constructors

        public SpeedSetupCoordinator(IParameterModelFactory parameterModelFactory,
            ICachedParameterRepository cachedParameterRepository)
        {
            _parameterModelFactory = parameterModelFactory;
            _referenceConfigurationParameter = cachedParameterRepository.Parameter(ReferenceConfigurationField.ReferenceConfiguration);
            _referenceConfigurationParameter.PropertyChanged += ReferenceConfigurationParameterOnPropertyChanged;
        }

        #endregion
        #region ISpeedSetupCoordinator

        /// <summary>
        /// The factory result is cached as returned, without copying into a list.
        /// </summary>
        public IEnumerable<IParameterModel> AccelerationRateModels =>
            _accelerationRateModels ?? (_accelerationRateModels =
                _parameterModelFactory.Build<AccelerationField>());

        /// <summary>
        /// The parameter's integer value is cast to ReferenceConfigurationMode; every mode other
        /// than Speed makes speed limits applicable.
        /// </summary>
        public bool SpeedLimitConfigurationApplicable => ((ReferenceConfigurationMode) _referenceConfigurationParameter.Value.AsInt) != ReferenceConfigurationMode.Speed;

        public IEnumerable<IParameterModel> SpeedLimitModels =>
            _speedLimitModels ?? (_speedLimitModels = _parameterModelFactory.Build<SpeedLimitField>());

        #endregion

        #region ParameterEvent
        private void ReferenceConfigurationParameterOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only Value changes can alter the flag, so other property names are ignored.
            if (Equals(e.PropertyName, "Value"))
            {
                RaisePropertyChanged(nameof(SpeedLimitConfigurationApplicable));
            }
        }
        #endregion
    }
}
