namespace FenveZa.DeviceSupport.Mechanical.Parameters.Mappings
{
    /// <summary>
    /// RatedCurrent parameter mapping.
    /// </summary>
    /// <seealso cref="ParameterMapping" />
    public class RatedCurrentMapping : ParameterMapping
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RatedCurrentMapping"/> class.
        /// </summary>
        public RatedCurrentMapping()
            : base("RatedCurrent")
        {
            // Every RatedCurrent mapping gets its own converter instance, so sensorless item
            // selection applies to all properties tagged with it.
            this.Converter = new RatedCurrentConversion();
        }

        /// <summary>
        /// Gets the instance of the converter used to convert the data for
        /// this mapped parameter.
        /// </summary>
        /// <value>The converter.</value>
        public override ParameterMappingConverterBase Converter { get; }
    }
}
