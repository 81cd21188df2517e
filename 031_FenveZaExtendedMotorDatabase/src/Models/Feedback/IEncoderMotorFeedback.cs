#pragma warning disable SA1649
using System;
using System.Collections.Generic;
using FenveZa.ExtendedMotorDatabase.Enums;
using FenveZa.ExtendedMotorDatabase.Models.Associations;
using FenveZa.ExtendedMotorDatabase.Models.Database;

namespace FenveZa.ExtendedMotorDatabase.Models.Feedback
{
    /// <summary>
    /// Interface for encoder based feedback devices
    /// </summary>
    public interface IEncoderMotorFeedback : IMotorFeedback, IDatabaseEntry, IComparable<IEncoderMotorFeedback>, IAssociatedEntities
    {
        /// <summary>
        /// Gets the error codes for the feedback device in order of severity.
        /// </summary>
        /// <value>The codes.</value>
        IEnumerable<string> Codes { get; }

        /// <summary>
        /// Gets the communications protocol defining the communications between the drive and feedback device.
        /// </summary>
        /// <value>The communications protocol.</value>
        string Protocol { get; }

        /// <summary>
        /// Gets the the encoder type, a useful acronym used to refer to the combination of encoder and communications protocol. This is defined in P 3.038.
        /// </summary>
        /// <value>The type of the encoder.</value>
        EncoderType EncoderType { get; }

        /// <summary>
        /// Gets the index of the encoder type, a useful integer used to refer to the combination of encoder and communications protocol. This is defined in P 3.038.
        /// </summary>
        /// <value>The index of the encoder type.</value>
        int? EncoderTypeIndex { get; }

        /// <summary>
        /// Gets the index of the supply voltage - this index refers to a set of predetermined values defined in <see cref="EncoderSupplyVoltageProvider" />
        /// </summary>
        /// <value>The index of the supply voltage.</value>
        int? SupplyVoltageIndex { get; }

        /// <summary>
        /// Gets a value indicating whether to use automatic configuration.
        /// </summary>
        /// <value><c>true</c> if [automatic configuration]; otherwise, <c>false</c>.</value>
        bool? AutoConfiguration { get; }

        /// <summary>
        /// Gets the number of serial comms bits. This is necessary for some protocols (e.g. EnDat) to determine how many serial comms bits are used at the beginning of the packet to return error information etc.
        /// </summary>
        /// <value>The number of comms bits.</value>
        decimal? CommsBits { get; }

        /// <summary>
        /// Gets the index of the comms baud rate - this index refers to a set of predetermined values defined in <see cref="EncoderCommsBaudRateProvider" />
        /// </summary>
        /// <value>The index of the comms baud rate.</value>
        int? CommsBaudRateIndex { get; }

        /// <summary>
        /// Gets the termination select.
        /// </summary>
        /// <value>The termination select.</value>
        decimal? TerminationSelect { get; }

        /// <summary>
        /// Gets the number of poles in a resolver.
        /// </summary>
        /// <value>The number of resolver poles.</value>
        int? ResolverPoles { get; }

        /// <summary>
        /// Gets the index of the resolver excitation - this index refers to a set of predetermined values defined in <see cref="ResolverExcitationFrequencyProvider" />
        /// </summary>
        /// <value>The index of the resolver excitation.</value>
        int? ResolverExcitationIndex { get; }

        /// <summary>
        /// Gets the number of unique bits per turn for a rotary electronic encoder.
        /// </summary>
        /// <value>The number of resolver rotary turn bits.</value>
        int? RotaryTurnBits { get; }

        /// <summary>
        /// Gets the number of lines per revolution for a sinusoidal AB encoder.
        /// </summary>
        /// <value>The lines per revolution.</value>
        int? LinesPerRevolution { get; }

        /// <summary>
        /// Gets a value indicating whether this encoder is a linear encoder.
        /// </summary>
        /// <value><c>true</c> if the is linear; otherwise, <c>false</c>.</value>
        bool? IsLinear { get; }

        /// <summary>
        /// Gets the linear comms pitch (for encoders that have absolute information stored on the scale).
        /// </summary>
        /// <value>The linear comms pitch.</value>
        int? LinearCommsPitch { get; }

        /// <summary>
        /// Gets the linear line pitch (for encoders that have absolute information stored on the scale).
        /// </summary>
        /// <value>The linear line pitch.</value>
        int? LinearLinePitch { get; }

        /// <summary>
        /// Gets the linear comms and line pitch units (for encoders that have absolute information stored on the scale).
        /// </summary>
        /// <value>The linear comms and line pitch units.</value>
        int? LinearCommsAndLinePitchUnits { get; }

        /// <summary>
        /// Gets the error detection level.
        /// </summary>
        /// <value>The error detection level.</value>
        int? ErrorDetectionLevel { get; }

        /// <summary>
        /// Gets the additional power up delay.
        /// </summary>
        /// <value>The additional power up delay.</value>
        decimal? AdditionalPowerUpDelay { get; }

        /// <summary>
        /// Gets the feedback filter index.
        /// </summary>
        /// <value>The feedback filter index.</value>
        int? FeedbackFilter { get; }
        
        /// <summary>
        /// Gets the number of turns of the motor shaft it takes to retrieve 1 turn of feedback data (Electronic Gearing).
        /// </summary>
        /// <value>The normalisation turns.</value>
        int? NormalisationTurns { get; }

        /// <summary>
        /// Gets a value indicating whether to feedback is reversed.
        /// </summary>
        /// <value><c>true</c> if feedback reverse; otherwise, <c>false</c>.</value>
        bool? FeedbackReverse { get; }

        /// <summary>
        /// Gets the feedback information(velocity/position/acceleration) calculation time
        /// </summary>
        /// <value>The calculation time.</value>
        int? CalculationTime { get; }

        /// <summary>
        /// The additional configuration.
        /// This is the ProgrX value
        /// </summary>
        int? AdditionalConfiguration { get; }
    }
}
