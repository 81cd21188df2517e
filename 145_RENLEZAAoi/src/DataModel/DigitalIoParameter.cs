using System;

namespace RENLEZA.Aoi.DataModel
{
    /// <summary>
    /// Set of parameters used to specify Digital I/O parameters for the various Digital I/O settings for an axis.
    /// </summary>
    public sealed class DigitalIoParameter : IEquatable<DigitalIoParameter>
    {
        /// <summary>
        /// Friendly name for the function of the IO.  this will be used in error messages.  
        /// </summary>
        public string CommonName { get; set; }

        /// <summary>
        /// Name of the parameter used to enable the function.
        /// </summary>
        public string ControlParameterName { get; set; }

        /// <summary>
        /// Value of the control parameter used to enable the function.
        /// </summary>
        public int? ControlValue { get; set; }

        /// <summary>
        /// The device ID of the drive that has these parameters.
        /// </summary>
        public int DeviceID { get; set; }

        /// <summary>
        /// Name of the parameter used to set the mode of the input or output. (i.e. active high).
        /// </summary>
        public string ModeParameterName { get; set; }

        /// <summary>
        /// Value of the mode parameter for this output.
        /// </summary>
        public int? ModeValue { get; set; }

        /// <summary>
        /// Name of the control source parameter that controls what asserts or reads the output or input.
        /// If it is an input, it is the parameter to write directly to.  If it is an output, 
        /// it is the parameter to monitor.
        /// </summary>
        public string PointerParameterName { get; set; }

        public bool Equals(DigitalIoParameter other)
        {
            // No == operator is defined, so this is a reference null test.
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // A null string equals only null, and a null int? equals only null, so null and 0
            // differ.
            return
                string.Equals(CommonName, other.CommonName, StringComparison.InvariantCultureIgnoreCase) &&
                string.Equals(ControlParameterName, other.ControlParameterName, StringComparison.InvariantCultureIgnoreCase) &&
                ControlValue == other.ControlValue &&
                DeviceID == other.DeviceID &&
                string.Equals(ModeParameterName, other.ModeParameterName, StringComparison.InvariantCultureIgnoreCase) &&
                ModeValue == other.ModeValue &&
                string.Equals(PointerParameterName, other.PointerParameterName, StringComparison.InvariantCultureIgnoreCase);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // Any other runtime type is unequal rather than failing the cast.
            if (obj.GetType() != GetType())
            {
                return false;
            }

            return Equals((DigitalIoParameter)obj);
        }

        /// <summary>
        /// Hashes every field Equals compares, using the same invariant-culture ignore-case
        /// comparer, so values differing only in letter case hash alike; change both together.
        /// Changing a property while the object is a dictionary or set key changes its hash.
        /// </summary>
        public override int GetHashCode()
        {
            // Multiplying by 397 overflows int, and unchecked makes it wrap instead of throwing in
            // checked builds.
            unchecked
            {
                var hashCode = (CommonName != null ? StringComparer.InvariantCultureIgnoreCase.GetHashCode(CommonName) : 0);
                hashCode = (hashCode*397) ^ (ControlParameterName != null ? StringComparer.InvariantCultureIgnoreCase.GetHashCode(ControlParameterName) : 0);
                // A null ControlValue hashes as 0, the same as a value of 0, though Equals tells
                // them apart.
                hashCode = (hashCode*397) ^ ControlValue.GetHashCode();
                hashCode = (hashCode*397) ^ DeviceID;
                hashCode = (hashCode*397) ^ (ModeParameterName != null ? StringComparer.InvariantCultureIgnoreCase.GetHashCode(ModeParameterName) : 0);
                hashCode = (hashCode*397) ^ ModeValue.GetHashCode();
                hashCode = (hashCode*397) ^ (PointerParameterName != null ? StringComparer.InvariantCultureIgnoreCase.GetHashCode(PointerParameterName) : 0);
                return hashCode;
            }
        }
    }
}
