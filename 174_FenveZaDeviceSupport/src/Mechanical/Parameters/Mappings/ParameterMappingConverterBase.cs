using FenveZa.Mechanical;
using FenveZa.Parameters;
using FenveZa.Parameters.Values;
using NLog;
using System;
using System.Linq;
using System.Reflection;

namespace FenveZa.DeviceSupport.Mechanical.Parameters.Mappings
{
    /// <summary>
    /// Class for representing the conversion from a parameter to database column(s).
    /// </summary>
    public class ParameterMappingConverterBase
    {
        /// <summary>
        /// The NLog logger.
        /// </summary>
        protected static readonly Logger Log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Parameter name for the maximum reference clamp parameter.
        /// </summary>
        private const string MaxRefClampParam = "MaxReferenceClamp";

        /// <summary>
        /// Parameter name for the rated frequency parameter.
        /// </summary>
        private const string RatedFreqParam = "RatedFrequency";

        /// <summary>
        /// String symbol for Hz.
        /// </summary>
        private const string HzUnitSymbol = "Hz";

        /// <summary>
        /// Populate the given parameter from the given device database
        /// entry. This overload can be overridden by derived classes.
        /// </summary>
        /// <param name="entry">An instance of <see cref="IMechanicalDevice"/>
        /// containing the value to assign to the parameter.</param>
        /// <param name="parameter">The <see cref="IParameter"/> to populate
        /// using values from the given database entry.</param>
        public virtual void SetParameterValueFromDatabaseEntry(
            IMechanicalDevice entry, IParameter parameter)
        {
            // Both arguments are required; with either null the parameter is left unchanged rather
            // than reset.
            if (parameter != null && entry != null)
            {
                // Only the first item whose ParameterName matches is used, so duplicate entries
                // for one parameter are ignored here.
                MechanicalDeviceParameterItem paramItem =
                    GetParameterEntry(entry, parameter);
                if (paramItem != null)
                {
                    // The stored value passes through precision coercion but not range clipping,
                    // so an out-of-range database value reaches the parameter as is.
                    SetParameterValue(parameter, paramItem.PValue);
                }
            }
        }

        /// <summary>
        /// Gets the <see cref="MechanicalDeviceParameterItem"/> from
        /// the given <paramref name="entry"/> that corresponds to the
        /// given  <paramref name="parameter"/>.
        /// </summary>
        /// <param name="entry">
        /// An instance of <see cref="IMechanicalDevice"/>
        /// containing the value to assign to the parameter.
        /// </param>
        /// <param name="parameter">The <see cref="IParameter"/> used to select
        /// the <see cref="MechanicalDeviceParameterItem"/> to get from the
        /// given <paramref name="entry"/>.</param>
        /// <returns>The <see cref="MechanicalDeviceParameterItem"/> from the
        /// given <paramref name="entry"/> corresponding to the given
        /// <paramref name="parameter"/>.</returns>
        protected MechanicalDeviceParameterItem GetParameterEntry(
            IMechanicalDevice entry, IParameter parameter)
        {
            // A null entry yields null, which callers treat the same as a parameter with no stored
            // item.
            if (entry == null)
            {
                return null;
            }

            // Matching is by exact, case-sensitive parameter name and takes the first match in
            // item order.
            return entry.Items.OfType<MechanicalDeviceParameterItem>().
                FirstOrDefault(p => p.ParameterName == parameter.Name);
        }

        /// <summary>
        /// Populate the given <paramref name="entry"/> (intended for
        /// editing in the database) with the given
        /// <paramref name="parameter"/>. This overload can be overridden
        /// by derived classes.
        /// </summary>
        /// <param name="entry">An instance of <see cref="IMechanicalDevice"/>
        /// to populate with the values of the given
        /// <paramref name="parameter"/>.</param>
        /// <param name="parameter">The instance of <see cref="IParameter"/>
        /// to use to populate the given <paramref name="entry"/>.</param>
        public virtual void SetDatabaseObjectFromParameterValue(
            IMechanicalDevice entry, IParameter parameter)
        {
            // Only custom entries are written; standard database entries are never modified by
            // this method.
            if (parameter != null && entry != null && entry.IsCustom)
            {
                // The parameter name is used for both the item name and the parameter name, and
                // the value is stored as a decimal.
                entry.AddParameterItem(
                    parameter.Name, parameter.Name, parameter.Value.AsDecimal);
            }
        }

        /// <summary>
        /// Set the given <paramref name="parameter"/> value using the given
        /// <paramref name="value"/>; applying coersion if necessary.
        /// </summary>
        /// <param name="parameter">The <see cref="IParameter"/> to set.</param>
        /// <param name="value">The value to assign.</param>
        public static void SetParameterValue(
            IParameter parameter, PValue value)
        {
            // coerce the value to the parameter precision
            parameter.SetValue(CoerceDatabaseValue(parameter, value));
        }

        /// <summary>
        /// Perform range checking on the given <paramref name="value"/>
        /// against the <paramref name="parameter"/> minimum and maximum
        /// values. If the value is out of range, then clip it to the
        /// nearest min/max value.
        /// </summary>
        /// <param name="parameter">The <see cref="IParameter"/> to use for
        /// the limits.</param>
        /// <param name="value">The value to clip, if needed.</param>
        /// <returns>The clipped value.</returns>
        public static PValue ClipDatabaseValue(
            IParameter parameter, PValue value)
        {
            // Maximum is checked before minimum, so if a parameter had Minimum above Maximum the
            // result would be Minimum.
            var newValue = value;
            // Comparison goes through double, so values differing only beyond double precision
            // compare as equal.
            if ((double)newValue > (double)parameter.Maximum)
            {
                newValue = parameter.Maximum;
            }

            if ((double)newValue < (double)parameter.Minimum)
            {
                newValue = parameter.Minimum;
            }

            return newValue;
        }

        /// <summary>
        /// Coerce the given <paramref name="value"/> so that its precision
        /// matches that of the given <paramref name="parameter"/>.
        /// </summary>
        /// <param name="parameter">Use this <see cref="IParameter"/> for the
        /// precision to use for coercion.</param>
        /// <param name="value">The <see cref="PValue"/> to convert.</param>
        /// <returns>The coerced <see cref="PValue"/>.</returns>
        public static PValue CoerceDatabaseValue(
            IParameter parameter, PValue value)
        {
            // Only precision is changed here; range is left to ClipDatabaseValue.
            return new PValue(value, parameter.Precision);
        }

        /// <summary>
        /// Gets the <see cref="PValue"/> for the given
        /// <paramref name="parameter"/>, from the given
        /// <paramref name="entry"/>, according to how the database
        /// stores the value.
        /// </summary>
        /// <param name="entry">An instance of 
        /// <see cref="IMechanicalDevice"/>.</param>
        /// <param name="parameter">The <see cref="IParameter"/> mapping
        /// used to determine the <see cref="PValue"/> according to how
        /// the database stores the value.</param>
        /// <returns>The <see cref="PValue"/> from the
        /// <paramref name="entry"/> corresponding to the given
        /// <paramref name="parameter"/>.</returns>
        public virtual PValue GetEntryParameterValue(
            IMechanicalDevice entry, IParameter parameter)
        {
            // A null parameter gives a null name, which is handled by the check below.
            string paramName = parameter?.Name;

            if (paramName == null || entry == null)
            {
                // Unknown is returned rather than throwing, and callers distinguish it through
                // StatusOk.
                return PValue.Unknown;
            }

            // Handle the special case where the entry is not a custom
            // but the parameter is the maximum reference. That parameter
            // can be stored in the database in the rated frequency in
            // certain cases.
            if (paramName == MaxRefClampParam
                && !entry.IsCustom
                && parameter.UnitSymbol == HzUnitSymbol)
            {
                // swap the param name to use the rated frequency instead
                var rated = entry.Items.OfType<MechanicalDeviceParameterItem>()
                    .FirstOrDefault(i => i.ParameterName == RatedFreqParam);

                // If the entry has no rated frequency item, lookup falls through to the normal
                // mapping search below.
                if (rated != null)
                {
                    // For standard entries with a Hz-unit maximum reference clamp, the stored
                    // rated frequency is returned as the clamp value.
                    return rated.PValue;
                }
            }

            // First look for a Mapping that has a converter property
            // defined.
            PValue value = PValue.Unknown;
            // Mappings are found by reflecting over the entry's public properties and their
            // ParameterMapping attributes, including inherited ones.
            PropertyInfo[] properties = entry.GetType().GetProperties();
            foreach (PropertyInfo property in properties)
            {
                // The break statements below leave only the inner loop, so later properties are
                // still scanned and a later match overwrites an earlier value.
                ParameterMapping[] mappings = 
                    property.GetCustomAttributes(
                        typeof(ParameterMapping), true) as ParameterMapping[];

                if (mappings != null)
                {
                    foreach (ParameterMapping mapping in mappings)
                    {
                        if (mapping.ParameterNames.Contains(paramName))
                        {
                            // A mapping with its own converter takes over the lookup entirely, for
                            // example RatedCurrentMapping using RatedCurrentConversion.
                            if (mapping.Converter != null)
                            {
                                value = mapping.Converter
                                    .GetEntryParameterValue(entry, parameter);
                                break;
                            }
                            else
                            {
                                object entryValue = 
                                    property.GetValue(entry, null);
                                // A null property value leaves value Unknown, so the direct item
                                // search below still runs.
                                if (entryValue == null)
                                {
                                    break;
                                }

                                // Only int, decimal and bool property values are converted; any
                                // other type leaves value Unknown.
                                if (entryValue is int iValue)
                                {
                                    value = new PValue(iValue);
                                }
                                else if (entryValue is decimal dValue)
                                {
                                    value = new PValue(dValue);
                                }
                                else if (entryValue is bool bValue)
                                {
                                    value = new PValue(bValue);
                                }

                                break;
                            }
                        }
                    }
                }
            }

            // If no Mapping was found in the above search,
            // perform a direct search of the Parameter Items.
            if (!value.StatusOk)
            {
                // Fallback for parameters without a mapped property or whose mapping gave no
                // usable value.
                MechanicalDeviceParameterItem item =
                    entry.Items.OfType<MechanicalDeviceParameterItem>()
                    .FirstOrDefault(i => i.ParameterName == parameter.Name);

                if (item != null)
                {
                    value = item.PValue;
                }
            }

            return value;
        }
    }
}
