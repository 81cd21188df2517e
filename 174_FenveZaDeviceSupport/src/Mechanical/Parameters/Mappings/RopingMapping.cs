using System;

namespace FenveZa.DeviceSupport.Mechanical.Parameters.Mappings
{
    /// <summary>
    /// Roping parameter mapping.
    /// </summary>
    /// <seealso cref="ParameterMapping" />
    public class RopingMapping : ParameterMapping
    {
        /// <summary>
        /// Gets the instance of the converter used to convert the data for
        /// this mapped parameter.
        /// </summary>
        /// <value>The converter.</value>
        public override ParameterMappingConverterBase Converter { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="RopingMapping"/> class.
        /// </summary>
        public RopingMapping()
            : base("Ex00Roping")
        {
            // Roping values are stored as captions, so this converter is needed for translating
            // between caption and numeric value.
            this.Converter = new RopingMappingConverter();
        }

    }
}
