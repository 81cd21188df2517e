/*
 * A holding brake that compares itself with another holding brake by its brake settings rather
 * than by identity. ParametersEqual and GetHashCode use the same five fields and treat the two
 * strings case-insensitively under the invariant culture, so brakes that compare equal also agree
 * on those fields' hash contributions. CompareTo orders brakes by model, then brake type.
 */
using System;
using FenveZa.Mechanical;
using FenveZa.Mechanical.Brakes;
using YamlDotNet.Serialization.NamingConventions;

namespace FenveZa.DeviceSupport.Mechanical.Brakes
{
    public class HoldingMotorBrake : MechanicalDevice, IHoldingMotorBrake
    {
        public override MechanicalDeviceType Type => MechanicalDeviceType.HoldingBrake;
        public string BrakeType { get; }
        public string Enable { get; }
        public decimal BrakeDelay { get; }
        public decimal PostBrakeReleaseDelay { get; }
        public decimal BrakeApplyDelay { get; }


        internal HoldingMotorBrake(MechanicalDeviceBuilder builder)
            : base(builder)
        {
        }

        public override bool ParametersEqual(object obj)
        {
            // Anything that is not an IHoldingMotorBrake, null included, is unequal.
            if (!(obj is IHoldingMotorBrake holdingBrake))
            {
                return false;
            }

            // Decimal equality is by value, so delays of 1.0 and 1.00 are equal.
            return string.Equals(BrakeType, holdingBrake.BrakeType, StringComparison.InvariantCultureIgnoreCase)
                && string.Equals(Enable, holdingBrake.Enable, StringComparison.InvariantCultureIgnoreCase)
                && BrakeDelay == holdingBrake.BrakeDelay
                && PostBrakeReleaseDelay == holdingBrake.PostBrakeReleaseDelay
                && BrakeApplyDelay == holdingBrake.BrakeApplyDelay;
        }

        public override int GetHashCode()
        {
            // Unchecked lets the multiply-and-XOR chain wrap on overflow instead of throwing; each
            // step multiplies by 397 before folding in the next field, so field order changes the
            // result.
            unchecked
            {
                var hashCode = base.GetHashCode();
                hashCode = (hashCode * 397) ^ (BrakeType != null ? StringComparer.InvariantCultureIgnoreCase.GetHashCode(BrakeType) : 0);
                hashCode = (hashCode * 397) ^ (Enable != null ? StringComparer.InvariantCultureIgnoreCase.GetHashCode(Enable) : 0);
                hashCode = (hashCode * 397) ^ BrakeDelay.GetHashCode();
                hashCode = (hashCode * 397) ^ PostBrakeReleaseDelay.GetHashCode();
                hashCode = (hashCode * 397) ^ BrakeApplyDelay.GetHashCode();
                return hashCode;
            }
        }

        public int CompareTo(IHoldingMotorBrake other)
        {
            // A null other throws NullReferenceException; null strings sort before any non-null
            // string.
            var value = string.Compare(Model, other.Model, StringComparison.InvariantCultureIgnoreCase);
            if (value != 0)
            {
                return value;
            }
            value = string.Compare(BrakeType, other.BrakeType, StringComparison.InvariantCultureIgnoreCase);

            return value;
        }
    }
}
