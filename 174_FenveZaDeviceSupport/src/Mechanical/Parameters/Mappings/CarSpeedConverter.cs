using FenveZa.Mechanical;
using FenveZa.Parameters;
using FenveZa.Mechanical.Motors;
using System;
using System.Composition;
using System.Linq;
using FenveZa.Parameters.Values;

namespace FenveZa.DeviceSupport.Mechanical.Parameters.Mappings
{
    /// <summary>
    /// Convert between the m/s used in PowerTools (Serial com params on ADD)
    ///                                       25 &amp; 35 Series (SE.00 and SE.01/SE.02)
    /// and the
    ///                                       mm/s used in Device Import (DT.19 params)
    /// when a motor is selected.
    /// </summary>
    public class CarSpeedConverter : ParameterMappingConverterBase
    {

        /// <summary>
        /// millimeters to meters constant.
        /// </summary>
        private static readonly decimal MillimetersToMeters = 0.001M;

        /// <summary>
        /// meters to millimeters constant.
        /// </summary>
        private static readonly decimal MetersToMillimeters = 1000M;

        /// <summary>
        /// Gets database mapped value of parameter.
        /// </summary>    
        /// <param name="entry">Mechanical device.</param>
        /// <param name="parameter">Parameter to set.</param>
        public override void SetDatabaseObjectFromParameterValue(IMechanicalDevice entry, IParameter parameter)
        {
            // Null input is ignored silently rather than thrown, as in the other converters.
            if(!(entry is null)&&!(parameter is null))
            {
                // System entries are read-only here, so a parameter change never changes them.
                if (!entry.IsCustom)
                {
                    return;
                }
                else
                {
                    // The drive value in mm/s is stored in m/s, e.g. 1600 mm/s is stored as 1.6.
                    entry.AddParameterItem(parameter.Name, parameter.Name, ParameterToDatabase(parameter));
                }
            }
            
        }

        /// <summary>
        /// Gets parameter value.
        /// </summary>    
        /// <param name="entry">Database entry to read from.</param>
        /// <param name="parameter">Parameter to set.</param>
        public override PValue GetEntryParameterValue(IMechanicalDevice entry, IParameter parameter)
        {
            if (parameter is null || entry is null)
            {
                return PValue.Unknown;
            }

            var param = GetParameterEntry(entry, parameter);
            if (param != null)
            {
                // The stored m/s value is turned back to mm/s, e.g. 1.6 becomes 1600.
                return new PValue(DatabaseToParameter(param.Value));
            }

            return PValue.Unknown;
        }

        /// <summary>
        /// Metres per second to millimetres per second.
        /// </summary>
        /// <param name="metersPerSecond">Metres per second value.</param>
        /// <returns>Millimetres per second value.</returns>
        private static decimal MetersPerSecondToMillimetersPerSecond(decimal metersPerSecond)
        {
            // Decimal arithmetic keeps the conversion exact, so going to m/s and back gives the
            // same value.
            return metersPerSecond * MetersToMillimeters;
        }

        /// <summary>
        /// Converts millimeters per second time to meters per second value.
        /// </summary>
        /// <param name="millimetersPerSecond">Millimeters per second value.</param>
        /// <returns>Meters per second value.</returns>
        private static decimal MillimetersPerSecondToMetersPerSecond(decimal millimetersPerSecond)
        {
            return millimetersPerSecond * MillimetersToMeters;
        }

        /// <summary>
        /// Converts database value to value to convert to.
        /// </summary>
        /// <param name="value">DB value.</param>
        /// <returns>mm/s.</returns>
        private static decimal DatabaseToParameter(decimal value)
        {
            return MetersPerSecondToMillimetersPerSecond(value);
        }

        /// <summary>
        /// Converts parameter value to DB value.
        /// </summary>
        /// <param name="param">mm/s.</param>
        /// <returns>Value to set in db.</returns>
        private static decimal ParameterToDatabase(IParameter param)
        {
            return MillimetersPerSecondToMetersPerSecond(param.Value.AsDecimal);
        }
    }
}
