/*
 * Parameter model for the ElevatorMotorsNA type. It matches ElevatorMotorParameters in its summary
 * names and differs only in motor type and titles.
 */
using FenveZa.MotorSetup.MotorParameterMacros;
using FenveZa.MotorSetup.Strings;
using FenveZa.Mechanical;
using FenveZa.Devices;
using FenveZa.Parameters;

namespace FenveZa.MotorSetup.MotorParametersModels
{
    public class ElevatorNAMotorParameters : MotorParametersModel
    {
        public ElevatorNAMotorParameters(IDevice device, IDeviceParameterAccessor parameterSource, MotorParameterMacrosBase macros)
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
            // Custom motors built from this model are created with this type.
            get { return MechanicalDeviceType.ElevatorMotorsNA; }
        }

        public override string Title
        {
            get { return MotorTypes.ElevatorNALabel; }
        }

        public override string MotorsTitle
        {
            get { return MotorTypes.ElevatorMotorsNATitle; }
        }
    }
}
