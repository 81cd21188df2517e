/*
 * Holds one I/O terminal's parameter data, fixed at construction, with value equality. The typed
 * Equals ignores case, under the invariant culture, when it compares the common name and the
 * control, mode and pointer parameter names. It compares the control value, mode value and product
 * ID exactly. The terminal, the scaling parameter name and the I/O type take no part. The object
 * overload first requires the same runtime type and then defers to the typed one. GetHashCode
 * folds the same seven fields with the same case-insensitive comparer, so equal objects hash
 * alike.
 */
namespace FenveZa.GuidedSetup.Shared.DataModel
{
    using System;
    using Enums;

    /// <inheritdoc cref="IEquatable{T}"/>
    /// <summary>
    /// A data model containing data of an I/O parameter.
    /// </summary>
    public abstract class IoParameterData : IIoParameterData
    {
        /// <summary>
        /// The constructor is protected, so only subclasses supply the I/O type. Null strings are
        /// stored as given.
        /// </summary>
        protected IoParameterData(
            IoType type,
            int productId,
            string terminal,
            string commonName,
            string controlParameterName,
            int? controlValue,
            string modeParameterName,
            int? modeValue,
            string pointerParameterName,
            string scalingParameterName)
        {
            IoType = type;
            ProductId = productId;
            Terminal = terminal;
            CommonName = commonName;
            ControlParameterName = controlParameterName;
            ControlValue = controlValue;
            ModeParameterName = modeParameterName;
            ModeValue = modeValue;
            PointerParameterName = pointerParameterName;
            ScalingParameterName = scalingParameterName;
        }

        /// <summary>
        /// The type of I/O.
        /// </summary>
        public IoType IoType { get; }

        /// <summary>
        /// The product ID associated to the parameter.
        /// </summary>
        public int ProductId { get; }

        /// <summary>
        /// The I/O terminal name.
        /// </summary>
        public string Terminal { get; }

        /// <summary>
        /// The I/O's common name.
        /// </summary>
        public string CommonName { get; }

        /// <summary>
        /// The control parameter name.
        /// </summary>
        public string ControlParameterName { get; }

        /// <summary>
        /// The control parameter's value.
        /// </summary>
        public int? ControlValue { get; }

        /// <summary>
        /// The mode parameter name.
        /// </summary>
        public string ModeParameterName { get; }

        /// <summary>
        /// The mode parameter's value.
        /// </summary>
        public int? ModeValue { get; }

        /// <summary>
        /// The pointer parameter name.
        /// </summary>
        public string PointerParameterName { get; }

        /// <summary>
        /// The scaling parameter name.
        /// </summary>
        public string ScalingParameterName { get; }


        /// <inheritdoc />
       public bool Equals(IIoParameterData other)
       {
           if (other == null)
           {
               return false;
           }

           if (ReferenceEquals(this, other))
           {
               return true;
           }

           // A string.Equals call with a comparison treats two nulls as equal, and two null int?
           // values also compare equal, so matching nulls count as matching fields.
           return string.Equals(CommonName, other.CommonName, StringComparison.InvariantCultureIgnoreCase)
                  && string.Equals(ControlParameterName, other.ControlParameterName, StringComparison.InvariantCultureIgnoreCase)
                  && ControlValue == other.ControlValue
                  && ProductId == other.ProductId
                  && string.Equals(ModeParameterName, other.ModeParameterName, StringComparison.InvariantCultureIgnoreCase)
                  && ModeValue == other.ModeValue
                  && string.Equals(PointerParameterName, other.PointerParameterName, StringComparison.InvariantCultureIgnoreCase);
       }

        /// <inheritdoc />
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

            // Through this overload, objects of different runtime types are never equal, even with
            // identical fields; the typed Equals has no such check.
            if (obj.GetType() != GetType())
            {
                return false;
            }

            return Equals((IIoParameterData)obj);
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            // unchecked lets the multiply-and-XOR steps wrap on overflow instead of throwing in a
            // checked build.
            unchecked
            {
                // A null name adds 0, which matches the typed Equals treating two null names as
                // equal. The case-insensitive comparer gives "Speed" and "SPEED" the same hash.
                var hashCode = CommonName != null ? StringComparer.InvariantCultureIgnoreCase.GetHashCode(CommonName) : 0;
                hashCode = (hashCode * 397) ^ (ControlParameterName != null ? StringComparer.InvariantCultureIgnoreCase.GetHashCode(ControlParameterName) : 0);
                // A null int? hashes to 0, as does the value 0, so the two hash alike yet still
                // compare unequal.
                hashCode = (hashCode * 397) ^ ControlValue.GetHashCode();
                // Each step multiplies the running hash by 397 before it XORs in the next field,
                // so field order matters. For example, a running hash of 1 becomes 397 before the
                // product ID is mixed in.
                hashCode = (hashCode * 397) ^ ProductId;
                hashCode = (hashCode * 397) ^ (ModeParameterName != null ? StringComparer.InvariantCultureIgnoreCase.GetHashCode(ModeParameterName) : 0);
                hashCode = (hashCode * 397) ^ ModeValue.GetHashCode();
                hashCode = (hashCode * 397) ^ (PointerParameterName != null ? StringComparer.InvariantCultureIgnoreCase.GetHashCode(PointerParameterName) : 0);

                return hashCode;
            }
        }
    }
}
