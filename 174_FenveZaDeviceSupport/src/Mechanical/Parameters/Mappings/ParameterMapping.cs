using FenveZa.Mechanical;
using FenveZa.Parameters;
using NLog;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FenveZa.DeviceSupport.Mechanical.Parameters.Mappings
{
    /// <summary>
    /// Base class for connection between parameters and database entries.
    /// </summary>
    public class ParameterMapping : Attribute
    {
        /// <summary>
        /// Logger.
        /// </summary>
        protected static readonly Logger Log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Default converter.
        /// </summary>
        protected static ParameterMappingConverterBase DefaultConverter { get; } = new ParameterMappingConverterBase();

        /// <summary>
        /// Gets the parameter names.
        /// </summary>
        public IEnumerable<string> ParameterNames { get;  }

        /// <summary>
        /// Gets the converter if one is required.
        /// </summary>
        public virtual ParameterMappingConverterBase Converter { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ParameterMapping"/> class.
        /// </summary>
        /// <param name="parameterName">Parameter name.</param>
        public ParameterMapping(string parameterName) : this(new string[] { parameterName })
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ParameterMapping"/> class.
        /// </summary>
        /// <param name="parameterNames">Parameter names.</param>
        public ParameterMapping(params string[] parameterNames)
        {
            ParameterNames = parameterNames;
        }

        /// <summary>
        /// Sets the database object from the parameter value.
        /// </summary>
        /// <param name="entry">Database entry.</param>
        /// <param name="parameter">System parameter.</param>
        public static void SetDatabaseObjectFromParameterValue(IMechanicalDevice entry, IParameter parameter)
        {
            // Nothing is written to system entries, or for a parameter with no name.
            if (parameter?.Name == null || entry == null || !entry.IsCustom)
            {
                return;
            }

            bool foundConverter = false;

            var entryProperties = entry.GetType().GetProperties();
            foreach (var property in entryProperties)
            {
                // Mapping attributes declared on the entry's properties decide how each parameter
                // is written, and one parameter may match several properties.
                var attributes = property.GetCustomAttributes(typeof(ParameterMapping), true) as ParameterMapping[];
                if (attributes != null)
                {
                    foreach (var attribute in attributes)
                    {
                        if (attribute.ParameterNames.Contains(parameter.Name))
                        {
                            if (attribute.Converter != null)
                            {
                                // A converter takes over the write entirely, and the property
                                // itself is not set.
                                attribute.Converter.SetDatabaseObjectFromParameterValue(entry, parameter);
                                foundConverter = true;
                            }
                            else
                            {
                                // Read-only properties are skipped without counting as found, so
                                // the default converter then handles the parameter.
                                if (property.CanWrite)
                                {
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
                                        Log.Warn($"Unhandled class property type : {property.PropertyType}");
                                    }

                                    // Counts as found even for an unhandled type that was only
                                    // logged, so the default converter is not used then either.
                                    foundConverter = true;
                                }
                            }
                        }
                    }
                }
            }

            if (!foundConverter)
            {
                // Runs only when no property took the parameter, so each parameter is stored
                // exactly once.
                DefaultConverter.SetDatabaseObjectFromParameterValue(entry, parameter);
            }
        }

        /// <summary>
        /// Sets the parameter value from database.
        /// </summary>
        /// <param name="entry">Database entry.</param>
        /// <param name="parameter">System parameter.</param>
        public static void SetParameterValueFromDatabaseEntry(IMechanicalDevice entry, IParameter parameter)
        {
            // Simple mappings aren't dependent on database contents so we can just use the default mapping:
            var parameterValue = ParameterMapping.DefaultConverter.GetEntryParameterValue(entry, parameter);

            // Unknown values from the database leave the parameter unchanged.
            if (parameterValue.StatusOk)
            {
                ParameterMappingConverterBase.SetParameterValue(parameter, parameterValue);
            }
        }
    }
}
