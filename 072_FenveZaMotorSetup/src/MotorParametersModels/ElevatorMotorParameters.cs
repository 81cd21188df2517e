/*
 * Parameter model for elevator motors. It fixes the motor type and titles and keeps a short
 * summary of current, voltage and poles; all other entry parameters fall into the advanced group.
 */
using FenveZa.Devices;
using FenveZa.Parameters;
using FenveZa.Mechanical;
using FenveZa.MotorSetup.MotorParameterMacros;
using FenveZa.MotorSetup.Strings;

namespace FenveZa.MotorSetup.MotorParametersModels
{
    public class ElevatorMotorParameters : MotorParametersModel
    {
        public ElevatorMotorParameters(IDevice device, IDeviceParameterAccessor parameterSource, MotorParameterMacrosBase macros)
            : base(device, parameterSource)
        {
            // This order becomes the summary display order once PopulateParametersList runs.
            SummaryParameterNames = new[]
            {
                macros.RatedCurrentParameterName,
                macros.RatedVoltageParameterName,
                macros.NumberOfMotorPolesParameterName,
            };

            RaisePropertyChanged("SummaryParameters");
        }

        public override MechanicalDeviceType MotorType
        {
            // This is separate from ElevatorMotorsNA, which has its own model class with the same
            // three summary names.
            get { return MechanicalDeviceType.ElevatorMotors; }
        }

        public override string Title
        {
            get { return MotorTypes.ElevatorLabel; }
        }

        public override string MotorsTitle
        {
            get { return MotorTypes.ElevatorMotorsTitle; }
        }
    }
}
