/*
 * Parameter model for asynchronous motors. It fixes the motor type and titles and chooses six
 * summary parameters; every other entry parameter of the motor goes into the advanced group.
 */
using FenveZa.Devices;
using FenveZa.Mechanical;
using FenveZa.Parameters;
using FenveZa.MotorSetup.MotorParameterMacros;
using FenveZa.MotorSetup.Strings;

namespace FenveZa.MotorSetup.MotorParametersModels
{
    public sealed class AsynchronousMotorParameters : MotorParametersModel
    {
        public AsynchronousMotorParameters(IDevice device, IDeviceParameterAccessor parameterSource, MotorParameterMacrosBase macros)
            : base(device, parameterSource)
        {
            // The order of this array sets the order of the summary group that
            // PopulateParametersList builds, so it must be assigned before that method runs.
            SummaryParameterNames = new[]
            {
                macros.RatedCurrentParameterName,
                macros.RatedVoltageParameterName,
                macros.RatedSpeedParameterName,
                macros.NumberOfMotorPolesParameterName,
                macros.RatedFrequencyParameterName,
                macros.RatedPowerFactorParameterName,
            };

            RaisePropertyChanged("SummaryParameters");
        }

        public override MechanicalDeviceType MotorType
        {
            // The base class uses this type when it builds a custom motor from the current values.
            get { return MechanicalDeviceType.AsynchronousMotors; }
        }

        public override string Title
        {
            get { return MotorTypes.AsynchronousLabel; }
        }

        public override string MotorsTitle
        {
            get { return MotorTypes.AsynchronousMotorsTitle; }
        }
    }
}
