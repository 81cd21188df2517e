/*
 * On products 267 and 266, writes a fixed set of nine integer values to drive parameters, skipping
 * any the cached repository cannot supply.
 */
using FenveZa.Connect.Extensions;
using RENLEZA.Aoi.Repositories;
using FenveZa.Parameters.Values;
using RENLEZA.Aoi.StaticWrappers;

namespace RENLEZA.Aoi.Initializers.SettingsInitializers.ID30X.PlcCm
{
    public class Id30XDriveSettingsInitializer : ISettingsInitializer
    {
        private readonly IConnectDevice _device;
        private readonly IProductsWrapper _productsWrapper;
        private readonly ICachedParameterRepository _parameterRepository;

        public Id30XDriveSettingsInitializer(IConnectDevice device, IProductsWrapper productsWrapper, ICachedParameterRepository parameterRepository)
        {
            _device = device;
            _productsWrapper = productsWrapper;
            _parameterRepository = parameterRepository;
        }

        /// <summary>
        /// Recomputed on each read from the device classifier through the products wrapper.
        /// </summary>
        public bool IsApplicable => _productsWrapper.IsOneOf(_device.Classifier, new[] { 267, 266 });

        public IInitializerResponse Apply()
        {
            // Unlike the brake control initializer, which reports success when it does not apply,
            // this one returns a failed response with the text "Not Applicable".
            if (!IsApplicable)
            {
                return InitializerResponse.Failed("Not Applicable", null);
            }

            // Values are written one by one in this order, and the call succeeds once the list is
            // done whether or not each parameter existed.
            SetValue(Id30XParameterEnums.MinReferenceClamp, 0);
            SetValue(Id30XParameterEnums.TwoPointMinimumFrequency, 0);
            SetValue(Id30XParameterEnums.DriveReferenceAtMinimumFrequency, 0);
            SetValue(Id30XParameterEnums.DynamicVtofSelect, 0);
            SetValue(Id30XParameterEnums.LowFreqVoltageBoost, 3);
            SetValue(Id30XParameterEnums.MinSwitchingFrequency, 0);
            SetValue(Id30XParameterEnums.StartStopLogicSelect, 5);
            SetValue(Id30XParameterEnums.AnalogueInput2Mode, 6);
            SetValue(Id30XParameterEnums.UserDriveMode, 1);
            return InitializerResponse.Succeeded();
        }

        /// <summary>
        /// Looks up the parameter by the enum member and assigns the integer cast to PValue; a null
        /// lookup is ignored.
        /// </summary>
        private void SetValue(Id30XParameterEnums paramEnum, int value)
        {
            var parameter = _parameterRepository.Parameter(paramEnum);
            if (parameter != null)
            {
                parameter.Value = (PValue)value;
            }
        }

        /// <summary>
        /// Private keys passed to the cached parameter repository, one per written parameter.
        /// </summary>
        private enum Id30XParameterEnums
        {
            MinReferenceClamp,
            TwoPointMinimumFrequency,
            DriveReferenceAtMinimumFrequency,
            DynamicVtofSelect,
            LowFreqVoltageBoost,
            MinSwitchingFrequency,
            StartStopLogicSelect,
            AnalogueInput2Mode,
            UserDriveMode,
        }
    }
}
