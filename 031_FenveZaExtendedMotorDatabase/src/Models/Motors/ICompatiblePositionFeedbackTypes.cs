/*
 * Interface exposing a getter-only list of compatible position feedback type strings.
 */
using System.Collections.Generic;

namespace FenveZa.ExtendedMotorDatabase.Models.Motors
{
    public interface ICompatiblePositionFeedbackTypes
    {
        IList<string> CompatiblePositionFeedbackTypes { get; }
    }
}
