using FenveZa.Mechanical;
using FenveZa.Parameters;
using System;
using System.Composition;
using System.Linq;

namespace FenveZa.DeviceSupport.Mechanical.Parameters.Mappings
{
    /// <summary>
    /// Mapping for num motor poles.
    /// </summary>
    public class NumberOfMotorPolesMapping : ParameterMapping
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NumberOfMotorPolesMapping"/> class.
        /// </summary>
        public NumberOfMotorPolesMapping() : base("NumberOfMotorPoles") //// This is used for commissioning and should not be changed from ST.19 as it is pole-pairs.
        {
        }

        /// <summary>
        /// Gets the converter.
        /// </summary>
        public override ParameterMappingConverterBase Converter
        {
            get
            {
                // A new converter is created on every access; it holds no state, so this only
                // costs allocations.
                return new NumberOfMotorPolesConversion();
            }
        }
    }
}
