using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using FenveZa.ExtendedMotorDatabase.Models.Database;
using FenveZa.Parameters;
using NLog;

namespace FenveZa.ExtendedMotorDatabase.Parameters.Mappings
{
    /// <summary>
    /// Class to map Parameters to Database Entries via their programming paramaters
    /// </summary>
    public class ParameterMapping : Attribute
    {
        /// <summary>
        /// The log
        /// </summary>
        protected static readonly Logger Log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Instantiates a new instance of the <see cref="ParameterMapping"/> class.
        /// </summary>
        /// <param name="parameterName">The name of the parameter we need to map</param>
        public ParameterMapping(string parameterName)
            : this(new[] { parameterName })
        {
        }

        /// <summary>
        /// Instantiates a new instance of the <see cref="ParameterMapping" /> class.
        /// </summary>
        /// <param name="parameterNames">The names of parameters we need to map</param>
        public ParameterMapping(params string[] parameterNames)
        {
            // The array is stored as given, so the single-name constructor maps exactly one name.
            ParameterNames = parameterNames;
        }

        /// <summary>
        /// Gets the parameter names mapped to the database entry attribute.
        /// </summary>
        /// <value>The parameter names.</value>
        public IEnumerable<string> ParameterNames { get; }

        /// <summary>
        /// Gets the converter for this mapping.
        /// If this is not null, this class will use the converter instead of the coherced decimal value for mapping to/from parameters.
        /// </summary>
        /// <value>The converter.</value>
        public virtual ParameterMappingConverterBase Converter => null;

        /// <summary>
        /// Gets the default converter which should be used when there is no explicit mapping
        /// </summary>
        /// <value>
        /// The default converter.
        /// </value>
        protected static ParameterMappingConverterBase DefaultConverter { get; } = new ParameterMappingConverterBase();

        /// <summary>
        /// Sets the database object from parameter value.
        /// </summary>
        public static void SetDatabaseObjectFromParameterValue(IDatabaseEntry entry, IParameter parameter)
        {
            // Only custom entries with a named parameter are written; anything else returns
            // without effect.
            if (parameter?.Name == null || entry is null || !entry.IsCustom)
            {
                return;
            }
            var converted = false;
            // Every matching property and attribute is applied, so one parameter can write to
            // several properties.
            foreach (var property in entry.GetType().GetProperties())
            {
                if (property.GetCustomAttributes(typeof(ParameterMapping), true) is ParameterMapping[] attributes)
                {
                    foreach (var mapping in attributes)
                    {
                        if (mapping.ParameterNames.Contains(parameter.Name))
                        {
                            // A mapping with a converter is used even if its property is
                            // read-only.
                            if (mapping.Converter != null)
                            {
                                mapping.Converter.SetDatabaseObjectFromParameterValue(entry, parameter);
                                converted = true;
                            }
                            else if (property.CanWrite)
                            {
                                // Both nullable and plain forms are handled, with the value read
                                // through the matching As* accessor.
                                if (property.PropertyType == typeof(int?) || property.PropertyType == typeof(int))
                                {
                                    property.SetValue(entry, parameter.Value.AsInt, null);
                                }
                                else if (property.PropertyType == typeof(decimal?) || property.PropertyType == typeof(decimal))
                                {
                                    property.SetValue(entry, parameter.Value.AsDecimal, null);
                                }
                                else if (property.PropertyType == typeof(bool?) || property.PropertyType == typeof(bool))
                                {
                                    property.SetValue(entry, parameter.Value.AsBool, null);
                                }
                                else
                                {
                                    // Unhandled types are only logged, yet still count as
                                    // converted, so the default converter is not used for them.
                                    Log.Warn($"Unhandled class property type : {property.PropertyType}");
                                }
                                // A read-only property without a converter does not set converted,
                                // so it falls through to the default converter.
                                converted = true;
                            }
                        }
                    }
                }
            }

            if (!converted)
            {
                // Without a mapping, the value is stored as a parameter item named after the
                // parameter.
                DefaultConverter.SetDatabaseObjectFromParameterValue(entry, parameter);
            }
        }

        /// <summary>
        /// Sets the parameter value from database entry.
        /// </summary>
        public static void SetParameterValueFromDatabaseEntry(IDatabaseEntry entry, IParameter parameter)
        {
            // Property mappings and parameter items are both tried through the default converter;
            // an Unknown result leaves the parameter unchanged.
            var converted = DefaultConverter.GetEntryParameterValue(entry, parameter);
            if (converted.StatusOk)
            {
                ParameterMappingConverterBase.SetParameterValue(parameter, converted);
            }
        }
    }
}
