namespace FenveZa.DeviceSupport.Mechanical.Parameters.Mappings
{
    /// <summary>
    /// MaxSwitchingFrequency parameter mapping.
    /// </summary>
    /// <seealso cref="ParameterMapping" />
    public class SwitchingFrequencyMapping : ParameterMapping
    {
        /// <summary>
        /// Gets the instance of the converter used to convert the data for
        /// this mapped parameter.
        /// </summary>
        /// <value>The converter.</value>
        public override ParameterMappingConverterBase Converter { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="SwitchingFrequencyMapping"/> class.
        /// </summary>
        public SwitchingFrequencyMapping()
            : base("MaxSwitchingFrequency")
        {
            // Routes MaxSwitchingFrequency through the caption-based converter instead of the
            // numeric default.
            this.Converter = new SwitchingFrequencyConversion();
        }
    }
}
