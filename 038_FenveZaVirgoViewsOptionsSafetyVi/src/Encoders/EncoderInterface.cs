/*
 * Builds the setup parameters for one encoder input of the safety module, chosen by the
 * EncoderSource given at construction. The constructor first derives two things for that source: a
 * map from device-type value to EncoderType, and a name prefix. It then asks the ParameterFactory
 * for a device-type parameter and six setup parameters, each named as the prefix plus a base name.
 * GetEncoderType and GetDeviceTypeParameterValue translate between parameter values and encoder
 * types through the same map.
 */
namespace FenveZa.Virgo.Views.Options.SafetyViews.Encoders
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using FenveZa.Parameters.Values;
    using FenveZa.Virgo.Views.Options.SafetyViews.Parameters;
    using FenveZa.Virgo.Views.Options.SafetyViews.Parameters.Factories;
    using FenveZa.Virgo.Views.Options.SafetyViews.Parameters.Values;
    using FenveZa.Virgo.Views.Options.SafetyViews.ViewModels.Setup;

    /// <summary>
    /// The type of primary or secondary encoder supplied to the safety module.
    /// </summary>
    internal class EncoderInterface
    {
        /// <summary>
        /// Prepended to every base parameter name. It is null for a source not handled by
        /// CreateEncoderPrefix, and string interpolation then yields the bare base name.
        /// </summary>
        private readonly string                 _encoderPrefix;
        private readonly ParameterFactory       _parameterFactory;
        /// <summary>
        /// Maps a device-type parameter value to an encoder type and is fixed per source. For the
        /// safety sources its keys also become the allowed values of the device-type parameter.
        /// </summary>
        private readonly Dictionary<int, EncoderType> _encoderTypeMappings;

        internal EncoderInterface(EncoderSource encoderSource, ParameterFactory parameterFactory, SetupMainViewModel mainViewModel)
        {
            // EncoderSource, the mappings and the prefix must all be set before any Create call
            // below, because those methods read them. Moving them later would produce unprefixed
            // names and an empty mnemonic restriction.
            this.EncoderSource = encoderSource;
            this._parameterFactory = parameterFactory;
            this._encoderTypeMappings = this.CreateEncoderTypeMappings(encoderSource);
            this._encoderPrefix = this.CreateEncoderPrefix(this.EncoderSource);
            this.EncoderTypeParameter = this.CreateDeviceTypeParameter();

            List<ISafetyParameter> parameters = new List<ISafetyParameter>();

            // The order of additions fixes the order of EncoderSetupParameters: rotary turns bits,
            // comms bits, baud rate, SSI binary mode, maximum acceleration, bits of second
            // position.
            this.RotaryTurnsBitsParameter = this.CreateRotaryTurnsBitsParameter();
            parameters.Add(this.RotaryTurnsBitsParameter);

            parameters.Add(this.CreateCommsBitsParameter());

            this.CommsBaudRateParameter = this.CreateCommsBaudRateParameter();
            parameters.Add(this.CommsBaudRateParameter);

            parameters.Add(this.CreateSsiBinaryModeParameter());

            // This entry and the next are null for every source except SafetyPA. The array
            // therefore always has six slots, but readers can meet null entries.
            parameters.Add(this.CreateEncoderMaximumAccelerationParameter());

            parameters.Add(this.CreateBitsSecondPositionParameter());

            this.EncoderSetupParameters = parameters.ToArray();
        }

        /// <summary>
        /// Device Type parameter for the encoder.
        /// </summary>
        public ISafetyParameter EncoderTypeParameter { get; }

        /// <summary>
        /// Parameters used to fill in the encoder setup.
        /// </summary>
        public ISafetyParameter[] EncoderSetupParameters { get; }

        internal EncoderSource EncoderSource { get; }

        internal ISafetyParameter RotaryTurnsBitsParameter { get; }

        internal ISafetyParameter CommsBaudRateParameter { get; }

        /// <summary>
        /// Encoder types that use the comms bits and baud rate parameters; a fresh array is built
        /// on each read.
        /// </summary>
        private EncoderType[] CommsEncoderTypes
        {
            get
            {
                return new[]
                {
                    EncoderType.ScHiperface,
                    EncoderType.EnDat,
                    EncoderType.ScEnDat,
                    EncoderType.Ssi,
                    EncoderType.ScSsi,
                    EncoderType.BiSs,
                    EncoderType.SafeEnDat
                };
            }
        }

        /// <summary>
        /// Looks up the integer value of a device-type parameter in the mapping, and a value not
        /// listed for this source gives null. For example, for DriveP2 the value 4 gives EnDat.
        /// </summary>
        internal EncoderType? GetEncoderType(PValue pvalue)
        {
            if (this._encoderTypeMappings.TryGetValue(pvalue.AsInt, out EncoderType ret))
            {
                return ret;
            }

            return null;
        }

        /// <summary>
        /// Reverse lookup by linear scan over the mapping. Each source's mapping holds every
        /// encoder type at most once, so the first match is the only one. A type absent for this
        /// source gives null, for example SafeEnDat on SafetyPB.
        /// </summary>
        internal PValue? GetDeviceTypeParameterValue(EncoderType encoderType)
        {
            foreach (KeyValuePair<int, EncoderType> mapping in this._encoderTypeMappings)
            {
                if (mapping.Value == encoderType)
                {
                    return new PValue(mapping.Key);
                }
            }

            return null;
        }

        private string CreateEncoderPrefix(EncoderSource encoderSource)
        {
            switch (encoderSource)
            {
                case EncoderSource.DriveP1:
                    return "P1";
                case EncoderSource.DriveP2:
                    return "P2";
                case EncoderSource.SafetyPA:
                    return "S1";
                case EncoderSource.SafetyPB:
                    return "S2";
                default:
                    return null;
            }
        }

        /// <summary>
        /// For DriveP2 the keys are the explicit values 1 to 5, not the enum values. For the other
        /// three sources each key is the EncoderType's own integer value. A source matching no case
        /// gives an empty map, so every lookup returns null.
        /// </summary>
        private Dictionary<int, EncoderType> CreateEncoderTypeMappings(EncoderSource encoderSource)
        {
            Dictionary<int, EncoderType> ret = new Dictionary<int, EncoderType>();

            EncoderType[] values = null;

            switch (encoderSource)
            {
                case EncoderSource.DriveP1:
                    values = new[]
                    {
                        EncoderType.Ab,
                        EncoderType.Fd,
                        EncoderType.Fr,
                        EncoderType.AbServo,
                        EncoderType.FdServo,
                        EncoderType.FrServo,
                        EncoderType.Sc,
                        EncoderType.ScHiperface,
                        EncoderType.EnDat,
                        EncoderType.ScEnDat,
                        EncoderType.Ssi,
                        EncoderType.ScSsi,
                        EncoderType.ScServo,
                        EncoderType.Resolver,
                        EncoderType.ScSc,
                        EncoderType.CommutationOnly
                    };
                    break;
                case EncoderSource.DriveP2:
                    ret.Add(1, EncoderType.Ab);
                    ret.Add(2, EncoderType.Fd);
                    ret.Add(3, EncoderType.Fr);
                    ret.Add(4, EncoderType.EnDat);
                    ret.Add(5, EncoderType.Ssi);
                    break;
                case EncoderSource.SafetyPA:
                    values = new[]
                    {
                        EncoderType.Ab,
                        EncoderType.EnDat,
                        EncoderType.SafeEnDat,
                        EncoderType.Sc,
                        EncoderType.Ssi
                    };
                    break;
                case EncoderSource.SafetyPB:
                    values = new[]
                    {
                        EncoderType.Ab,
                        EncoderType.EnDat,
                        EncoderType.Sc,
                        EncoderType.Ssi
                    };
                    break;
            }

            if (values != null)
            {
                foreach (EncoderType value in values)
                {
                    // Dictionary.Add throws on a repeated key, so each list above must hold
                    // distinct types.
                    ret.Add((int)value, value);
                }
            }

            return ret;
        }

        private ISafetyParameter CreateDeviceTypeParameter()
        {
            // The safe cast yields null if the factory returns some other ISafetyParameter
            // implementation. The null-conditional call below then skips the restriction, and null
            // is returned.
            SafetyParameter deviceTypeParameter = this.CreateSetupParameter("DeviceType") as SafetyParameter;

            // Only the safety sources narrow the selectable device types to their mapping keys;
            // drive sources keep whatever mnemonics the factory gave the parameter. For SafetyPB
            // this leaves the four integer values of Ab, EnDat, Sc and Ssi.
            if (this.EncoderSource == EncoderSource.SafetyPA || this.EncoderSource == EncoderSource.SafetyPB)
            {
                long[] mnemonics = this._encoderTypeMappings.Keys.Select(k => (long)k).ToArray();
                deviceTypeParameter?.RestrictMnemonics(mnemonics);
            }

            return deviceTypeParameter;
        }

        /// <summary>
        /// Applies to Ab, Sc, EnDat, SafeEnDat and Ssi for every source, even where a source's
        /// mapping does not offer some of them, as with SafeEnDat on DriveP1.
        /// </summary>
        private ISafetyParameter CreateRotaryTurnsBitsParameter()
        {
            EncoderType[] applicableEncoderTypes = new[]
                                                       {
                                                           EncoderType.Ab,
                                                           EncoderType.Sc,
                                                           EncoderType.EnDat,
                                                           EncoderType.SafeEnDat,
                                                           EncoderType.Ssi
                                                       };
            return this.CreateSetupParameter("RotaryTurnsBits", applicableEncoderTypes);
        }

        private ISafetyParameter CreateCommsBitsParameter()
        {
            return this.CreateSetupParameter("CommsBits", this.CommsEncoderTypes);
        }

        private ISafetyParameter CreateCommsBaudRateParameter()
        {
            return this.CreateSetupParameter("CommsBaudRate", this.CommsEncoderTypes);
        }

        private ISafetyParameter CreateSsiBinaryModeParameter()
        {
            return this.CreateSetupParameter(
                "SsiBinaryMode",
                new[]
                {
                    EncoderType.Ssi
                });
        }

        /// <summary>
        /// Created only for SafetyPA, the one source whose mapping includes SafeEnDat. With prefix
        /// S1 the name is S1SafeEndatNOfBits2ndPosition.
        /// </summary>
        private ISafetyParameter CreateBitsSecondPositionParameter()
        {
            ISafetyParameter ret = null;

            if (this.EncoderSource == EncoderSource.SafetyPA)
            {
                ret = this.CreateSetupParameter(
                    "SafeEndatNOfBits2ndPosition",
                    new[]
                    {
                        EncoderType.SafeEnDat
                    });
            }

            return ret;
        }

        private ISafetyParameter CreateEncoderMaximumAccelerationParameter()
        {
            return this.CreateSetupParameterNoPrefix(
                "EncoderMaximumAccelForTest",
                new[]
                {
                    EncoderType.SafeEnDat
                });
        }

        /// <summary>
        /// Device-type overload: builds the prefixed name, for example S2DeviceType for SafetyPB.
        /// It calls GenerateSafetyParameter without passing this interface or any encoder types.
        /// </summary>
        private ISafetyParameter CreateSetupParameter(string baseParameterName)
        {
            string parameterName = $"{this._encoderPrefix}{baseParameterName}";
            return this._parameterFactory.GenerateSafetyParameter(parameterName, null, true);
        }

        /// <summary>
        /// Passes this instance and the applicable encoder types to GenerateFeedbackParameter along
        /// with the prefixed name, for example S1RotaryTurnsBits for SafetyPA.
        /// </summary>
        private ISafetyParameter CreateSetupParameter(
            string baseParameterName,
            EncoderType[] encoderTypes)
        {
            string parameterName = $"{this._encoderPrefix}{baseParameterName}";
            return this._parameterFactory.GenerateFeedbackParameter(parameterName, this, encoderTypes, true);
        }

        /// <summary>
        /// Uses the name without a prefix and creates the parameter only when the prefix is S1,
        /// that is, for SafetyPA; every other source gets null.
        /// </summary>
        private ISafetyParameter CreateSetupParameterNoPrefix(
            string parameterName,
            EncoderType[] encoderTypes)
        {
            ISafetyParameter ret = null;
            if (this._encoderPrefix == "S1")
            {
                ret = this._parameterFactory.GenerateFeedbackParameter(parameterName, this, encoderTypes, true);
            }
            return ret;
        }
    }
}
