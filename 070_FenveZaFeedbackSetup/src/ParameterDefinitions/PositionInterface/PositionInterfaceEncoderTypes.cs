/*
 * Each partial parameter definition overrides EncoderTypes with the encoder types its parameter
 * applies to. The definitions are grouped by namespace into linear, refresh, rotary and standard
 * parameters. Every read builds a new array, and EncoderType.None appears in no list.
 */
using FenveZa.FeedbackSetup.ParameterDefinitions.Base;
using FenveZa.Mechanical.Feedback;
using static FenveZa.Mechanical.Feedback.EncoderType;

// The encoder types each position interface parameter applies to (the EncoderTypes parts of the partial definitions).
namespace FenveZa.FeedbackSetup.ParameterDefinitions.PositionInterface.Linear
{
    internal partial class LinearCommsAndLinePitchParameterDefinition
    {
        // Shared by comms pitch and line pitch, so every encoder type either applies to.
        protected override EncoderType[] EncoderTypes => new[] { Ab, AbServo, Fd, FdServo, Fr, FrServo, ScEnDat, ScHiper, Scsc, ScServo, Scssi, SinCos, ScBiSs, Resolver, EnDat, BiSs, Ssi };
    }

    internal partial class LinearCommsPitchParameterDefinition
    {
        /// <summary>
        /// Same set as comms baud rate, comms bits and pole pitch, in a different order. The
        /// combined comms and line pitch list above is exactly this set joined with the line pitch
        /// set, so a type added to either must be added there too.
        /// </summary>
        protected override EncoderType[] EncoderTypes => new[] { ScHiper, EnDat, ScEnDat, Scssi, BiSs, Ssi, ScBiSs };
    }

    internal partial class LinearLinePitchParameterDefinition
    {
        /// <summary>
        /// The rotary lines per rev set plus Resolver.
        /// </summary>
        protected override EncoderType[] EncoderTypes => new[] { Ab, AbServo, Fd, FdServo, Fr, FrServo, ScEnDat, ScHiper, Scsc, ScServo, Scssi, SinCos, ScBiSs, Resolver };
    }
}

namespace FenveZa.FeedbackSetup.ParameterDefinitions.PositionInterface.Refresh
{
    internal partial class AutoConfigSelectParameterDefinition
    {
        /// <summary>
        /// The comms set without Ssi and Scssi.
        /// </summary>
        protected override EncoderType[] EncoderTypes => new[] { ScHiper, EnDat, ScEnDat, BiSs, ScBiSs };
    }

    internal partial class DeviceTypeParameterDefinition
    {
        /// <summary>
        /// The fullest list, holding the same eighteen types as error detection level and supply
        /// voltage, Resolver and CommOnly included.
        /// </summary>
        protected override EncoderType[] EncoderTypes => new[] { Ab, AbServo, BiSs, EnDat, Fd, FdServo, Fr, FrServo, ScEnDat, ScHiper, Scsc, ScServo, Scssi, SinCos, Ssi, Resolver, CommOnly, ScBiSs };
    }

    internal partial class LinearFeedbackParameterDefinition
    {
        /// <summary>
        /// The full list without Resolver and CommOnly.
        /// </summary>
        protected override EncoderType[] EncoderTypes => new[] { Ab, AbServo, BiSs, EnDat, Fd, FdServo, Fr, FrServo, ScEnDat, ScHiper, Scsc, ScServo, Scssi, SinCos, Ssi, ScBiSs };
    }
}

namespace FenveZa.FeedbackSetup.ParameterDefinitions.PositionInterface.Rotary
{
    internal partial class RotaryLinesPerRevParameterDefinition
    {
        /// <summary>
        /// The linear line pitch set without Resolver.
        /// </summary>
        protected override EncoderType[] EncoderTypes => new[] { Ab, AbServo, Fd, FdServo, Fr, FrServo, ScEnDat, ScHiper, Scsc, ScServo, Scssi, SinCos, ScBiSs };
    }

    internal partial class RotaryTurnsBitsParameterDefinition
    {
        /// <summary>
        /// The full list without Resolver; CommOnly is kept.
        /// </summary>
        protected override EncoderType[] EncoderTypes => new[] { Ab, AbServo, BiSs, EnDat, Fd, FdServo, Fr, FrServo, ScEnDat, ScHiper, Scsc, ScServo, Scssi, SinCos, Ssi, CommOnly, ScBiSs };
    }
}

namespace FenveZa.FeedbackSetup.ParameterDefinitions.PositionInterface.Standard
{
    internal partial class AdditionalConfigurationParameterDefinition
    {
        protected override EncoderType[] EncoderTypes => new[] { BiSs, ScBiSs };
    }

    internal partial class CalculationTimeParameterDefinition
    {
        /// <summary>
        /// Only BiSs and EnDat, not their Sc counterparts ScBiSs and ScEnDat, which the comms lists
        /// include.
        /// </summary>
        protected override EncoderType[] EncoderTypes => new[] { BiSs, EnDat };
    }

    internal partial class CommsBaudRateParameterDefinition
    {
        protected override EncoderType[] EncoderTypes => new[] { ScHiper, EnDat, ScEnDat, Ssi, Scssi, BiSs, ScBiSs };
    }

    internal partial class CommsBitsParameterDefinition
    {
        protected override EncoderType[] EncoderTypes => new[] { ScHiper, EnDat, ScEnDat, Ssi, Scssi, BiSs, ScBiSs };
    }

    internal partial class ErrorDetectionLevelParameterDefinition
    {
        protected override EncoderType[] EncoderTypes => new[] { Ab, AbServo, BiSs, EnDat, Fd, FdServo, Fr, FrServo, ScEnDat, ScHiper, Scsc, ScServo, Scssi, SinCos, Ssi, Resolver, CommOnly, ScBiSs };
    }

    internal partial class PolePitchParameterDefinition
    {
        protected override EncoderType[] EncoderTypes => new[] { ScHiper, EnDat, ScEnDat, Ssi, Scssi, BiSs, ScBiSs };
    }

    internal partial class SsiBinaryModeParameterDefinition
    {
        /// <summary>
        /// Only the two Ssi types.
        /// </summary>
        protected override EncoderType[] EncoderTypes => new[] { Ssi, Scssi };
    }

    internal partial class SupplyVoltageParameterDefinition
    {
        protected override EncoderType[] EncoderTypes => new[] { Ab, AbServo, BiSs, EnDat, Fd, FdServo, Fr, FrServo, ScEnDat, ScHiper, Scsc, ScServo, Scssi, SinCos, Ssi, Resolver, CommOnly, ScBiSs };
    }

    internal partial class TerminationSelectParameterDefinition
    {
        /// <summary>
        /// Only Ab, Fd and Fr and their Servo forms, none of which appear in the comms-only lists.
        /// </summary>
        protected override EncoderType[] EncoderTypes => new[] { Ab, AbServo, Fd, FdServo, Fr, FrServo };
    }
}
