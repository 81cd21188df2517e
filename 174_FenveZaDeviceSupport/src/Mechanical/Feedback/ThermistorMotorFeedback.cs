/*
 * Holds thermistor feedback settings as a mechanical device whose Type is always TempFeedback.
 * ParametersEqual compares the five decimal settings, CompareTo sorts by type and then names, and
 * SetDevice always throws NotSupportedException.
 */
using System;
using FenveZa.Devices;
using FenveZa.Mechanical;
using FenveZa.Mechanical.Feedback;

namespace FenveZa.DeviceSupport.Mechanical.Feedback
{
    public class ThermistorMotorFeedback : MechanicalDevice, IThermistorMotorFeedback
    {
        public override MechanicalDeviceType Type { get { return MechanicalDeviceType.TempFeedback; } }
        public decimal ThermistorType { get; }
        public decimal TripThreshold { get; }
        public decimal ResetThreshold { get; }
        public decimal FaultDetect { get; }
        public decimal MaximumReferenceClamp { get; }

        internal ThermistorMotorFeedback(MechanicalDeviceBuilder builder)
            : base(builder)
        {
        }

        /// <summary>
        /// A null or a non-thermistor object gives false; Model and Manufacturer are left out of
        /// this comparison.
        /// </summary>
        public override bool ParametersEqual(object other)
        {
            var thermistorMotorFeedback = other as IThermistorMotorFeedback;

            return thermistorMotorFeedback != null
                && thermistorMotorFeedback.ThermistorType == ThermistorType
                && thermistorMotorFeedback.TripThreshold == TripThreshold
                && thermistorMotorFeedback.ResetThreshold == ResetThreshold
                && thermistorMotorFeedback.FaultDetect == FaultDetect
                && thermistorMotorFeedback.MaximumReferenceClamp == MaximumReferenceClamp;
        }

        public void SetDevice(IDevice device, int positionInterface)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Orders by ThermistorType, then Model, then Manufacturer, the last two ignoring case
        /// under the invariant culture, with a null name sorting before any text; for example,
        /// equal types with models "a" and "B" put "a" first.
        /// </summary>
        public int CompareTo(IThermistorMotorFeedback other)
        {
            var comparison = ThermistorType.CompareTo(other.ThermistorType);
            if (comparison != 0) return comparison;

            comparison = string.Compare(Model, other.Model, StringComparison.InvariantCultureIgnoreCase);
            if (comparison != 0) return comparison;

            comparison = string.Compare(Manufacturer, other.Manufacturer, StringComparison.InvariantCultureIgnoreCase);
            return comparison;
        }
    }
}
