using System.Collections.Generic;
using FenveZa.Mechanical.Feedback;

namespace FenveZa.FeedbackSetup.ViewModels
{
    public partial class EncoderErrorDetectionConfigurationViewModel
    {
        // Which encoder types can switch wire-break and phase-error detection is given nowhere: as in 064's interface
        // control, the incremental, SinCos and resolver types for wire break and the SinCos types for phase error (chosen).
        private IEnumerable<EncoderType> WireBreakDetectTypes => new List<EncoderType>
        {
            EncoderType.Ab, EncoderType.Fd, EncoderType.Fr, EncoderType.AbServo, EncoderType.FdServo, EncoderType.FrServo,
            EncoderType.SinCos, EncoderType.Resolver
        };

        private IEnumerable<EncoderType> PhaseErrorDetectTypes => new List<EncoderType>
        {
            EncoderType.SinCos, EncoderType.ScHiper, EncoderType.ScEnDat, EncoderType.Scssi, EncoderType.ScServo, EncoderType.Scsc, EncoderType.ScBiSs
        };
    }
}
