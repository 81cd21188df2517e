using FenveZa.Mechanical;
using FenveZa.Parameters;
using FenveZa.Mechanical.Motors;
using System;
using System.Composition;

namespace FenveZa.DeviceSupport.Mechanical.Parameters.Mappings
{
    /// <summary>
    /// Parameter Mapping for Ex00NominalElevatorSpeed.
    /// </summary>
    public class CarSpeedMapping : ParameterMapping
    {
        /// <summary>
        /// Gets the converter.
        /// </summary>    
        public override ParameterMappingConverterBase Converter
        {
            get;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CarSpeedMapping"/> class.
        /// </summary>    
        public CarSpeedMapping() : base("Ex00NominalElevatorSpeed")
        {
            // Created once per mapping instance, so every call to Converter returns the same
            // converter.
            Converter = new CarSpeedConverter();
        }
    }
}
