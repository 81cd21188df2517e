using System.Threading;
using FenveZa.TorsaRex.Common;

namespace FenveZa.TorsaRex.EncoderCommsTool
{
    /// <summary>
    /// The comms of one family of encoders (EnDat, BiSS, Hiperface, SMART-ABS, EnDat 3): runs an action on the
    /// encoder behind a drive's feedback interface, reporting to the tool, and words the drive's encoder error
    /// status for it.
    /// </summary>
    public interface IEncoderCommsInterface
    {
        /// <param name="MemoryArea">The memory area, data field, page or bank the action uses.</param>
        /// <param name="Address">The word, byte or register address in it.</param>
        /// <param name="NameplateParametersToWrite">Menu, parameter and value rows for WriteNameplate; null otherwise.</param>
        void PerformEncoderAction(EncoderCommsToolControl TC, DriveAccess Comms, FeedbackInterfaces FeedbackInterface, EncoderCommands EncoderCommand,
            int MemoryArea, int Address, int WriteData, int[,] NameplateParametersToWrite, bool DecimalOutput, CancellationToken Cancel);

        string ProcessErrorStatus(uint ErrorStatusValue, bool EncoderIsInitialised);
    }
}
