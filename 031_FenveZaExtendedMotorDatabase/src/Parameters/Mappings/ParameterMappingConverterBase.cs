using System.Linq;
using FenveZa.ExtendedMotorDatabase.Models.Database;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using NLog;

namespace FenveZa.ExtendedMotorDatabase.Parameters.Mappings
{
    /// <summary>
    /// Base class for per-parameter converters/mappers that map parameter values to database entries and back again
    /// </summary>
    public class ParameterMappingConverterBase
    {
        /// <summary>
        /// The log
        /// </summary>
        protected static readonly Logger Log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Sets the parameter value from database entry.
        /// </summary>
        /// <param name="entry">The entry.</param>
        /// <param name="parameter">The parameter.</param>
        public virtual void SetParameterValueFromDatabaseEntry(IDatabaseEntry entry, IParameter parameter)
        {
            // Does nothing when either argument is null, and also when the entry holds no
            // parameter item whose ParameterName equals the parameter name; the parameter then
            // keeps its current value.
            if (!(parameter is null) && !(entry is null))
            {
                var toSet = GetParameterEntry(entry, parameter);
                if (toSet != null)
                {
                    // The stored value is rounded to the parameter precision but not clipped to
                    // its range.
                    SetParameterValue(parameter, toSet.PValue);
                }
            }
        }

        /// <summary>
        /// Gets a parameter entry from a database object
        /// </summary>
        /// <param name="entry">The database object.</param>
        /// <param name="parameter">The parameter.</param>
        /// <returns>A parameter entry from a database object</returns>
        protected IParameterItem GetParameterEntry(IDatabaseEntry entry, IParameter parameter)
        {
            // Only the entry is checked; a null parameter throws here because the lookup reads
            // parameter.Name.
            if (entry is null)
            {
                return null;
            }
            // Only IParameterItem entries are searched, and only the first match by ParameterName
            // counts, so a later duplicate is ignored.
            return entry.Items.OfType<IParameterItem>().FirstOrDefault(p => p.ParameterName == parameter.Name);
        }

        /// <summary>
        /// Sets the database object value from the parameter value.
        /// </summary>
        /// <param name="entry">The database entry object</param>
        /// <param name="parameter">The parameter.</param>
        public virtual void SetDatabaseObjectFromParameterValue(IDatabaseEntry entry, IParameter parameter)
        {
            // System entries are never written; the call returns silently instead of throwing.
            if (!(parameter is null) && !(entry is null) && entry.IsCustom)
            {
                // The parameter name is used both as the item name and as the parameter name, so
                // GetParameterEntry can later find the item by ParameterName.
                entry.Modifier.AddParameterItem(parameter.Name, parameter.Name, parameter.Value.AsDecimal);
            }
        }

        /// <summary>
        /// Sets the parameter value from the database value.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <param name="value">The value.</param>
        public static void SetParameterValue(IParameter parameter, PValue value)
        {
            // The value is coerced to the precision only; ClipDatabaseValue is not applied on this
            // path.
            parameter.SetValue(CoerceDatabaseValue(parameter, value));
        }

        /// <summary>
        /// Clips the database value to be contained within the range of the parameter
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <param name="value">The value.</param>
        /// <returns>The value, clipped to be within the parameter range</returns>
        public static PValue ClipDatabaseValue(IParameter parameter, PValue value)
        {
            var toreturn = value;
            // Both checks compare as double, so a value above Maximum becomes Maximum and one
            // below Minimum becomes Minimum.
            if ((double)toreturn > (double)parameter.Maximum)
            {
                toreturn = parameter.Maximum;
            }

            // The minimum check runs last, so Minimum wins if Minimum is greater than Maximum.
            if ((double)toreturn < (double)parameter.Minimum)
            {
                toreturn = parameter.Minimum;
            }

            return toreturn;
        }

        /// <summary>
        /// Coerces the database value to be contained within the precision of the parameter
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <param name="value">The value.</param>
        /// <returns>The value, coerced to be within the parameter precision</returns>
        public static PValue CoerceDatabaseValue(IParameter parameter, PValue value)
        {
            // The value is rebuilt with the parameter precision, so a stored 1.2345 on a two-place
            // parameter takes that parameter's precision.
            return new PValue(value, parameter.Precision);
        }

        private const string MaxRefClampParam = "MaxReferenceClamp";
        private const string RatedFreqParam = "RatedFrequency";
        private const string HzUnitSymbol = "Hz";

        /// <summary>
        /// Gets the entry parameter value.
        /// </summary>
        /// <param name="entry">The entry.</param>
        /// <param name="parameter">The parameter.</param>
        /// <returns>The parameter value from the entry object</returns>
        public virtual PValue GetEntryParameterValue(IDatabaseEntry entry, IParameter parameter)
        {
            // A null parameter or entry yields PValue.Unknown, and callers check StatusOk before
            // they use the result.
            var parametername = parameter?.Name;
            if (parametername is null || entry is null)
            {
                return PValue.Unknown;
            }
            // This applies only to non-custom entries whose parameter is in Hz; custom entries
            // fall through to the normal lookup.
            if (
                parametername == MaxRefClampParam 
                && !entry.IsCustom
                && parameter.UnitSymbol == HzUnitSymbol
                )
            {
                /*
                 The MaxRefClampParam parameter is a special case for non custom entries
                 In this case it is usually always set to be equal to the RatedFreq.
                 As a legacy decision however it is not stored in the SDB properly so the DLL retrieves it manually from the RatedFrequency
                 However in custom entries this parameter is NOT equal to the RatedFrequency and thus must be retreived from the Parameter data
                 */
                var maxrefclamp = entry.Items.OfType<IParameterItem>().FirstOrDefault(i => i.ParameterName == RatedFreqParam);
                // If the entry has no RatedFrequency item, the normal property and item lookup
                // runs instead.
                if (maxrefclamp != null)
                {
                    return maxrefclamp.PValue;
                }
            }

            var toreturn = PValue.Unknown;

            // Every public property is scanned; when several properties map the same name, the
            // last one found wins, because the outer loop does not stop.
            foreach (var property in entry.GetType().GetProperties())
            {
                // Attributes are read with inherit set to true, so mappings declared on base class
                // properties also count.
                if (property.GetCustomAttributes(typeof(ParameterMapping), true) is ParameterMapping[] attributes)
                {
                    foreach (var mapping in attributes)
                    {
                        if (mapping.ParameterNames.Contains(parametername))
                        {
                            // A converter takes over completely, and the property value is not
                            // read.
                            if (mapping.Converter != null)
                            {
                                toreturn = mapping.Converter.GetEntryParameterValue(entry, parameter);
                                break;
                            }
                            var value = property.GetValue(entry, null);
                            if (value is null)
                            {
                                // A null property value, such as an unset nullable, leaves the
                                // result Unknown, so the item fallback below can still supply a
                                // value.
                                break;
                            }

                            // Only int, decimal and bool are converted; any other property type
                            // leaves the result Unknown.
                            if (value is int i)
                            {
                                toreturn = new PValue(i);
                            }
                            else if (value is decimal b)
                            {
                                toreturn = new PValue(b);
                            }
                            else if (value is bool b1)
                            {
                                toreturn = new PValue(b1);
                            }
                            break;
                        }
                    }
                }
            }

            // Items are used only as a fallback when no property mapping gave a valid value.
            if (!toreturn.StatusOk)
            {
                var paramitem = entry.Items.OfType<IParameterItem>().FirstOrDefault(i => i.ParameterName == parameter.Name);
                if (paramitem != null)
                {
                    toreturn = paramitem.PValue;
                }
            }

            return toreturn;
        }
    }
}
