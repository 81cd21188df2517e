/*
 * Redeclares each property of IEncoderMotorFeedback with new and adds a setter, so an encoder
 * entry can be written as well as read. An implementing class can satisfy the getter and setter
 * versions with one public property. ParameterMapping.SetDatabaseObjectFromParameterValue writes
 * through reflection only when CanWrite is true and the type is int, decimal or bool, or their
 * nullable forms.
 */
using System.Collections.Generic;
using FenveZa.ExtendedMotorDatabase.Enums;
using FenveZa.ExtendedMotorDatabase.Models.Associations;
using FenveZa.ExtendedMotorDatabase.Models.Database;

namespace FenveZa.ExtendedMotorDatabase.Models.Feedback.Custom
{
    /// <summary>
    /// Encoder Custom Motor Feedback entry
    /// </summary>
    // ReSharper disable once InconsistentNaming
    public interface IEncoderCustomMotorFeedback : ICustomMotorFeedback, IEncoderMotorFeedback
    {
        /// <summary>
        /// A string sequence matches none of the reflection branches, so without a converter it
        /// only causes a warning to be logged.
        /// </summary>
        new IEnumerable<string> Codes { get; set; }

        new string Protocol { get; set; }

        /// <summary>
        /// An enum type is not int, so the reflection setter's int branch does not handle it.
        /// </summary>
        new EncoderType EncoderType { get; set; }

        new int? EncoderTypeIndex { get; set; }

        new int? SupplyVoltageIndex { get; set; }

        /// <summary>
        /// Nullable bool properties are filled from the parameter's AsBool value.
        /// </summary>
        new bool? AutoConfiguration { get; set; }

        new decimal? CommsBits { get; set; }

        new int? CommsBaudRateIndex { get; set; }

        new decimal? TerminationSelect { get; set; }

        new int? ResolverPoles { get; set; }

        new int? ResolverExcitationIndex { get; set; }

        new int? RotaryTurnBits { get; set; }

        new int? LinesPerRevolution { get; set; }

        new bool? IsLinear { get; set; }

        new int? LinearCommsPitch { get; set; }

        new int? LinearLinePitch { get; set; }

        new int? LinearCommsAndLinePitchUnits { get; set; }

        new int? ErrorDetectionLevel { get; set; }

        new decimal? AdditionalPowerUpDelay { get; set; }

        new int? FeedbackFilter { get; set; }

        new int? NormalisationTurns { get; set; }

        new bool? FeedbackReverse { get; set; }

        new int? CalculationTime { get; set; }

        new int? AdditionalConfiguration { get; set; }
    }
}
