using FenveZa.DeviceSupport;
using FenveZa.Mechanical.Feedback;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using FenveZa.Parameters.Values;
using FenveZa.Parameters;
using System.Windows.Controls;
using System.ComponentModel.DataAnnotations;
using System.Dynamic;
using FenveZa.Setup.Controls.MotorAndFeedback.Converters;

namespace FenveZa.Setup.Controls.MotorAndFeedback.Parameters
{
    /// <summary>
    /// Functions to handle Encoder feedback device parameter creation, setting of (descriptor data) properties, 
    /// association of parameters with device properties and the populating of device properties from parameters
    /// </summary>
    public static class EncoderParameterAssociation
    {
        #region Constants and Mapping Dictionary

        // Constants used when scanning parameters (also used as field names in ui data context)
        public const string DeviceType = "DeviceType";
        public const string ErrorDetectionLevel = "ErrorDetectionLevel";
        public const string LinearFeedback = "LinearFeedback";
        public const string SupplyVoltage = "SupplyVoltage";

        public const string RotaryLinesPerRev = "RotaryLinesPerRev";
        public const string RotaryTurnsBits = "RotaryTurnsBits";
        public const string AutoConfigSelect = "AutoConfigSelect";
        public const string CommsBaudRate = "CommsBaudRate";
        public const string CommsBits = "CommsBits";
        public const string SsiBinaryMode = "SsiBinaryMode";
        public const string SsiIncremental = "SsiIncremental";
        public const string MarkerMode = "MarkerMode";
        public const string ResolverPoles = "ResolverPoles";
        public const string ResolverExcitation = "ResolverExcitation";
        public const string LinearCommsPitch = "LinearCommsPitch";
        public const string LinearLinePitch = "LinearLinePitch";
        public const string LinearCommsAndLinePitchUnits = "LinearCommsAndLinePitchUnits";
        public const string TerminationSelect = "TerminationSelect";
        public const string AdditionalPowerUpDelay = "AdditionalPowerUpDelay";
        public const string FeedbackFilter = "FeedbackFilter";
        public const string NormalisationTurns = "NormalisationTurns";
        public const string FeedbackReverse = "FeedbackReverse";
        public const string CalculationTime = "CalculationTime";
        public const string AdditionalConfiguration = "AdditionalConfiguration";

        /// <summary>
        /// Mapping between device encoder property names and their equivalent parameter names
        /// where they differ from those in <see cref="EncoderParameterAssociation"/>
        /// </summary>
        public static readonly Dictionary<string, string> Mapping = new Dictionary<string, string>()
        {
            {SupplyVoltage, "SupplyVoltageIndex"},
            {AutoConfigSelect, "AutoConfiguration"},
            {RotaryTurnsBits, "RotaryTurnBits" },
            {RotaryLinesPerRev, "LinesPerRevolution"},
            {LinearCommsPitch, "LinearCommsPitch"},
            {LinearLinePitch, "LinearLinePitch"},
            {LinearCommsAndLinePitchUnits, "LinearCommsAndLinePitchUnits"},
            {CommsBits, "CommsBits"},
            {CommsBaudRate, "CommsBaudRateIndex"},
            {TerminationSelect, "TerminationSelect"},
            {ResolverPoles, "ResolverPoles"},
            {ResolverExcitation, "ResolverExcitationIndex"},
            { ErrorDetectionLevel, "ErrorDetectionLevel"},
            { AdditionalPowerUpDelay, "AdditionalPowerUpDelay"},
            { FeedbackFilter, "FeedbackFilter"},
            { NormalisationTurns, "NormalisationTurns"},
            { FeedbackReverse, "FeedbackReverse"},
            { CalculationTime, "CalculationTime"},
            { AdditionalConfiguration, "AdditionalConfiguration"},
            { LinearFeedback, "IsLinear"},
            { DeviceType, "EncoderTypeIndex"} };

        #endregion

        #region Public Methods

        /// <summary>
        /// Attempt to find the associated encoder device property for the parameter and set its property value 
        /// based on the parameter value, checking the name mapping
        /// </summary>
        /// <param name="encoderDevice">The encoder device</param>
        /// <param name="propertyName">The name of the property on the device to set</param>
        /// <param name="parameter">The parameter used to set the value</param>
        /// <returns>True if success</returns>
        public static bool SetPropertyValueFromParameter(FenveZa.DeviceSupport.Mechanical.Feedback.EncoderMotorFeedback encoderDevice, string propertyName,
            IParameter parameter)
        {
            // Stays false on null input, an unknown property, a read-only property, a type PValue
            // cannot convert to, or a value the setter did not keep.
            var returnValue = false;

            // An empty property name is rejected up front because it would never match a mapping
            // key or a device property.
            if (parameter is null || string.IsNullOrEmpty(propertyName))
            {
                return returnValue;
            }

            // Check if there is a mapped value ...
            var mappedPropertyName = Mapping.TryGetValue(propertyName, out var mappedValue) ? mappedValue : propertyName;

            // Get the property or return
            var pInfo = encoderDevice.GetType().GetProperty(mappedPropertyName);
            // A missing or read-only property is not an error here; the method just reports false
            // so the caller can try another route.
            if (pInfo != null && pInfo.CanWrite)
            {
                //Check the PValue type can be converted
                Type propType = Nullable.GetUnderlyingType(pInfo.PropertyType) ?? pInfo.PropertyType;
                // The converter is looked up for PValue, not for the property type, so conversion
                // always runs from the parameter's value type towards the property's type.
                TypeConverter converter = System.ComponentModel.TypeDescriptor.GetConverter(typeof(PValue));
                if (converter.CanConvertTo(propType))
                {
                    // Convert the PValue to the target type
                    var newPropertyValue = converter?.ConvertTo(parameter.Value, propType);

                    // Set the device property to the parameter value
                    pInfo?.SetValue(encoderDevice, newPropertyValue);

                    // Was the setting of the property successful? This takes care of some validation you've applied to the properties
                    if (pInfo != null && pInfo.CanRead)
                    {
                        // Reading the value back after setting it catches setters that clamp,
                        // ignore or rewrite the value; anything other than an equal value counts
                        // as failure.
                        var result = pInfo?.GetValue(encoderDevice);
                        // A property that reads back null is treated as a failed set, even if null
                        // was what got written.
                        returnValue = result != null && result.Equals(newPropertyValue);
                    }
                }
            }

            // True only when the written value was read back equal.
            return returnValue;
        }

        /// <summary>
        /// Attempt to find the associated encoder device property and populates the parameter value
        /// using the <see cref="IEncoderMotorFeedback"/> device property value
        /// </summary>
        /// <param name="encoderDevice">The encoder devices</param>
        /// <param name="propertyName">The name of the property whose type to get in order to establish a parameter type</param>
        /// <param name="parameter">The parameter to be updated</param>
        public static void SetParameterValueFromProperty(IEncoderMotorFeedback encoderDevice, string propertyName, IParameter parameter)
        {
            // Get the property or return
            var pInfo = encoderDevice.GetType().GetProperty(propertyName);
            // Unlike the other direction, the property name is used as given and the Mapping table
            // is not consulted.
            if (pInfo != null && pInfo.CanRead)
            {
                //Check the PValue type can be converted
                Type propType = Nullable.GetUnderlyingType(pInfo.PropertyType) ?? pInfo.PropertyType;
                // A nullable property that holds no value leaves the parameter unchanged.
                var currValue = pInfo.GetValue(encoderDevice);

                if (currValue != null)
                {
                    // Set the value on the parameter - if other types of dropdown are not int then they need adding
                    PValue value = default(PValue);
                    var success = true;
                    // The unwrapped type is compared, so an int? holding a value takes the int
                    // branch; the unboxing cast works because a boxed int? is a plain boxed int.
                    if (propType == typeof(int))
                    {
                        value = new PValue((int)currValue);
                    }
                    else if (propType == typeof(bool))
                    {
                        value = new PValue((bool)currValue);
                    }
                    else if (propType == typeof(decimal))
                    {
                        value = new PValue((decimal)currValue);
                    }
                    else
                    {
                        // Shouldn't get here
                        success = false;
                    }

                    // Properties of other types, enums included, are skipped silently and the
                    // parameter keeps its old value.
                    if (success)
                    {
                        parameter.SetValue(value);
                    }
                }
            }
        }

        /// <summary>
        /// Get the list of advanced parameters for the encoder type
        /// </summary>
        /// <param name="encoderType">The type of encoder</param>
        /// <returns>The list of parameters to display in the advanced panel</returns>
        public static List<string> GetAdvancedParameterNamesForEncoder(EncoderType encoderType)
        {
            // An encoder type not listed below gets an empty list, so no advanced parameters are
            // shown for it.
            var parameterNames = new List<string>();

            // The parameters in common
            switch (encoderType)
            {
                case (EncoderType.EnDat21):
                case (EncoderType.EnDat22):
                case (EncoderType.EnDat):
                case (EncoderType.Ab):
                case (EncoderType.SquarewaveOneLsDirection):
                case (EncoderType.Sincos1Vpk):
                case (EncoderType.SsiGrayAbsolute):
                case (EncoderType.SinCos):
                case (EncoderType.Sincos1VpkPps):
                case (EncoderType.BISS_C_ELEC):
                case (EncoderType.BiSs):
                case (EncoderType.SsiGrayIncremental):
                case (EncoderType.Resolver):
                case (EncoderType.ResolverSW):
                case (EncoderType.MelrerelFastStreamBiSS):
                case (EncoderType.SquarewaveOne):
                    // This set of four is the shared base; the longer lists below repeat it and
                    // add type-specific entries after it.
                    parameterNames = new List<string>()
                    {
                        AdditionalPowerUpDelay,
                        FeedbackFilter,
                        NormalisationTurns,
                        FeedbackReverse
                    };
                    break;

                // Single_Turn explicitly has no advanced parameters.
                case (EncoderType.Single_Turn):
                    parameterNames = new List<string>();
                    break;

                // The Hiperface types add CalculationTime to the shared base.
                case (EncoderType.ScHiper):
                case (EncoderType.CdHiperface):
                    parameterNames = new List<string>()
                    {
                        AdditionalPowerUpDelay,
                        FeedbackFilter,
                        NormalisationTurns,
                        FeedbackReverse,
                        CalculationTime,
                    };
                    break;

                // Order matters for display: CalculationTime comes before AdditionalConfiguration.
                case (EncoderType.Squarewave1MHz):
                case (EncoderType.Squarewave1MHzIElec):
                    parameterNames = new List<string>()
                    {
                        AdditionalPowerUpDelay,
                        FeedbackFilter,
                        NormalisationTurns,
                        FeedbackReverse,
                        CalculationTime,
                        AdditionalConfiguration,
                    };
                    break;

                // SquarewaveZero adds AdditionalConfiguration but not CalculationTime.
                case (EncoderType.SquarewaveZero):
                    parameterNames = new List<string>()
                    {
                        AdditionalPowerUpDelay,
                        FeedbackFilter,
                        NormalisationTurns,
                        FeedbackReverse,
                        AdditionalConfiguration
                    };
                    break;

            }

            // A new list is built on every call, so callers may change the returned list freely.
            return parameterNames;
        }

        /// <summary>
        /// Get the list of required parameters considering as well if encoder type is linear, depending on type of encoder
        /// </summary>
        /// <param name="encoderType">The type of encoder</param>
        /// <param name="isLinear">Whether the encoder parameters are for linear encoder</param>
        /// <returns>The list of parameters to display in the basic panel</returns>
        public static List<string> GetBasicParameterNamesForEncoder(EncoderType encoderType, bool isLinear)
        {
            // The order of additions below sets the order of the basic parameter names; unlisted
            // encoder types return an empty list.
            var parameterNames = new List<string>();

            switch (encoderType)
            {
                case (EncoderType.EnDat21):
                case (EncoderType.EnDat22):
                case (EncoderType.EnDat):
                case (EncoderType.Ab):
                case (EncoderType.SquarewaveOneLsDirection):
                case (EncoderType.Sincos1Vpk):
                    // Encoder Types that DON'T have a resolver marker mode parameter
                    parameterNames.AddRange(new List<string>() { SupplyVoltage, TerminationSelect });
                    // Linear encoders swap lines-per-rev and turn bits for line pitch plus its
                    // units.
                    parameterNames.AddRange(isLinear
                        ? new List<string>() { LinearLinePitch, LinearCommsAndLinePitchUnits }
                        : new List<string>() { RotaryLinesPerRev, RotaryTurnsBits });
                    break;

                case (EncoderType.SsiGrayAbsolute):
                case (EncoderType.SsiGrayIncremental):
                    // Encoder Types that DO have a resolver marker mode parameter
                    parameterNames.AddRange(new List<string>() { SupplyVoltage, MarkerMode });
                    parameterNames.AddRange(isLinear
                        ? new List<string>() { LinearLinePitch, LinearCommsAndLinePitchUnits }
                        : new List<string>() { RotaryLinesPerRev, RotaryTurnsBits });
                    break;

                case (EncoderType.SinCos):
                    // Sincos type with auto configuration and both linear pitch parameters
                    parameterNames.AddRange(new List<string>() { SupplyVoltage, AutoConfigSelect });
                    parameterNames.AddRange(isLinear
                        ? new List<string>() { LinearCommsPitch, LinearLinePitch, LinearCommsAndLinePitchUnits, CommsBits }
                        : new List<string>() { RotaryLinesPerRev, RotaryTurnsBits, CommsBits });
                    break;

                case (EncoderType.Sincos1VpkPps):
                    // Encoder Types that have auto configuration parameter
                    parameterNames.AddRange(new List<string>() { SupplyVoltage, AutoConfigSelect });
                    // Linear Sincos1VpkPps gets comms pitch but not line pitch, unlike plain
                    // Sincos.
                    parameterNames.AddRange(isLinear
                        ? new List<string>() { LinearCommsPitch, LinearCommsAndLinePitchUnits, CommsBits }
                        : new List<string>() { RotaryLinesPerRev, RotaryTurnsBits, CommsBits });

                    // Encoder Types that have baud rate parameter
                    parameterNames.Add(CommsBaudRate);
                    break;

                case (EncoderType.ScHiper):
                case (EncoderType.CdHiperface):
                    // Encoder Types that have auto configuration parameter but don't have lines per rev parameter
                    parameterNames.AddRange(new List<string>() { SupplyVoltage, AutoConfigSelect });
                    // The rotary branch has turn bits but no lines-per-rev entry.
                    parameterNames.AddRange(isLinear
                        ? new List<string>() { LinearCommsPitch, LinearCommsAndLinePitchUnits, CommsBits }
                        : new List<string>() { RotaryTurnsBits, CommsBits });

                    // Encoder Types that have baud rate parameter
                    parameterNames.Add(CommsBaudRate);
                    break;

                case (EncoderType.BiSs):
                    // Encoder types that don't have auto configuration parameter but do have ssi bin and ssi incremental parameters
                    parameterNames.Add(SupplyVoltage);
                    parameterNames.AddRange(isLinear
                        ? new List<string>() { LinearCommsPitch, LinearLinePitch, LinearCommsAndLinePitchUnits }
                        : new List<string>() { RotaryLinesPerRev, RotaryTurnsBits });
                    // These comms and SSI entries come after the pitch or rotary entries whatever
                    // the linear setting.
                    parameterNames.AddRange(new List<string>()
                        { CommsBits, CommsBaudRate, SsiBinaryMode, SsiIncremental});
                    break;
                case (EncoderType.BISS_C_ELEC):
                case (EncoderType.MelrerelFastStreamBiSS):
                    // Encoder types that don't have lines per rev parameter
                    parameterNames.Add(SupplyVoltage);
                    parameterNames.AddRange(isLinear
                        ? new List<string>() { LinearCommsPitch, LinearCommsAndLinePitchUnits }
                        : new List<string>() { RotaryTurnsBits });
                    parameterNames.AddRange(new List<string>()
                        { CommsBits, CommsBaudRate, SsiBinaryMode, SsiIncremental });
                    break;

                case (EncoderType.SquarewaveZero):
                    // Encoder types that have auto configuration, comms bits and baud rate parameters
                    parameterNames.AddRange(new List<string>() { SupplyVoltage, AutoConfigSelect });
                    parameterNames.AddRange(isLinear
                        ? new List<string>() { LinearCommsPitch, LinearLinePitch, LinearCommsAndLinePitchUnits, CommsBits }
                        : new List<string>() { RotaryLinesPerRev, RotaryTurnsBits, CommsBits });
                    parameterNames.Add(CommsBaudRate);
                    break;

                case (EncoderType.Squarewave1MHz):
                case (EncoderType.Squarewave1MHzIElec):
                    // Encoder types that have auto configuration, comms bits and baud rate parameters but no lines per rev parameter
                    parameterNames.AddRange(new List<string>() { SupplyVoltage, AutoConfigSelect });
                    parameterNames.AddRange(isLinear
                        ? new List<string>() { LinearCommsPitch, LinearCommsAndLinePitchUnits, CommsBits }
                        : new List<string>() { RotaryTurnsBits, CommsBits });
                    parameterNames.Add(CommsBaudRate);
                    break;

                case (EncoderType.ResolverSW):
                    // Encoder types that DO have a resolver marker mode parameter
                    parameterNames.Add(SupplyVoltage);
                    parameterNames.AddRange(isLinear
                        ? new List<string>() { LinearLinePitch, LinearCommsAndLinePitchUnits }
                        : new List<string>() { RotaryLinesPerRev, RotaryTurnsBits });
                    // MarkerMode is added last here, whereas the SSI types put it second.
                    parameterNames.Add(MarkerMode);
                    break;

                case (EncoderType.Resolver):
                    // Only the resolver type has the resolver poles and excitation frequency parameters
                    if (isLinear)
                    {
                        parameterNames.AddRange(new List<string>() { LinearLinePitch, LinearCommsAndLinePitchUnits });
                    }

                    parameterNames.AddRange(new List<string>() { ResolverPoles, ResolverExcitation});
                    break;

                case (EncoderType.Single_Turn):
                case (EncoderType.SquarewaveOne):
                    // Encoder types that only have supply voltage parameter
                    parameterNames = new List<string>() { SupplyVoltage };
                    break;

            }

            return parameterNames;
        }

        #endregion
    }
}
