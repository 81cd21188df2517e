/*
 * Parameter model for permanent-magnet process motors. Its six summary parameters include Ke and
 * Kt besides current, voltage, poles and speed; the remaining entry parameters go to the advanced
 * group.
 */
using FenveZa.Mechanical;
using FenveZa.MotorSetup.MotorParameterMacros;
using FenveZa.MotorSetup.Strings;
using FenveZa.Devices;
using FenveZa.Parameters;

namespace FenveZa.MotorSetup.MotorParametersModels
{
    public sealed class RpmMotorParameters : MotorParametersModel
    {
        public RpmMotorParameters(IDevice device, IDeviceParameterAccessor parameterSource, MotorParameterMacrosBase macros)
            : base(device, parameterSource)
        {
            // The summary is shown in this order once PopulateParametersList runs. The list is
            // identical to the servo model's, so the two differ only in type and titles.
            SummaryParameterNames = new[]
            {
                macros.RatedCurrentParameterName,
                macros.RatedVoltageParameterName, 
                macros.NumberOfMotorPolesParameterName,
                macros.RatedSpeedParameterName,
                macros.KeParameterName,
                macros.KtParameterName,
            };
            RaisePropertyChanged("SummaryParameters");
        }

        public override MechanicalDeviceType MotorType
        {
            // Custom motors built from this model are created with this type.
            get { return MechanicalDeviceType.PMProcessMotors; }
        }

        public override string Title
        {
            get { return MotorTypes.RpmLabel; }
        }

        public override string MotorsTitle
        {
            get { return MotorTypes.RpmMotorsTitle; }
        }
    }
}
