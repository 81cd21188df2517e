using FenveZa.Devices;
using FenveZa.Mechanical;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using System.Composition;
using System.Linq;

namespace FenveZa.DeviceSupport.Mechanical.Parameters.Mappings
{
    /// <summary>
    /// Number of motor poles conversion.
    /// </summary>
    public class NumberOfMotorPolesConversion : ParameterMappingConverterBase
    {
        /// <summary>
        /// Is this parameter referring to pole-pairs instead of poles?
        /// </summary>
        /// <param name="parameter">Parameter.</param>
        /// <returns>True or false.</returns>
        private bool IsPolePairs(IParameter parameter)
        {
            // Every product other than Unidrive SP is taken to use pole pairs; a parameter with no
            // parent device chain is also treated as pole pairs.
            return !FenveZa.Devices.Products.IsOneOf(parameter?.ParentMenu?.ParentDevice?.Classifier, Products.Unidrive_SP);
        }

        /// <summary>
        /// Set database object from parameter value.
        /// </summary>  
        /// <param name="entry">Entry.</param>
        /// <param name="parameter">Parameter.</param>
        public override void SetDatabaseObjectFromParameterValue(IMechanicalDevice entry, IParameter parameter)
        {
            if (!(entry is null) && !(parameter is null))
            {
                if (!entry.IsCustom)
                {
                    return;
                }
                else
                {
                    var value = parameter.Value.AsInt;
                    if(IsPolePairs(parameter))
                    {
                        // The database always stores poles, so pole pairs are doubled, e.g. 3
                        // pairs are stored as 6 poles.
                        value *= 2;
                    }
                    entry.AddParameterItem(parameter.Name, parameter.Name, value);
                }
            }
        }

        /// <summary>
        /// Get entry parameter value.
        /// </summary>  
        /// <param name="entry">Entry.</param>
        /// <param name="parameter">Parameter.</param>
        /// <returns>Parameter value.</returns>
        public override PValue GetEntryParameterValue(IMechanicalDevice entry, IParameter parameter)
        {
            if (parameter is null || entry is null)
            {
                return PValue.Unknown;
            }

            var param = GetParameterEntry(entry, parameter);
            if (param != null)
            {
                PValue returnpval = param.PValue;
                if(IsPolePairs(parameter))
                {
                    // Integer division halves the stored pole count, e.g. 6 poles give 3 pairs; an
                    // odd count such as 7 gives 3.
                    returnpval = returnpval.AsInt / 2;
                }
                return returnpval;
            }

            return PValue.Unknown;
        }
    }
}
