/*
 * Two predicates that sort a device into a drive variant using its product classifier, its control
 * board type and the selected slot. Both require a GT8B product and the Drive slot. They differ
 * only in the board types they accept.
 */
using FenveZa.Devices;

namespace FenveZa.Virgo.Drive.FirmwareTransfer.Common
{
    public static class FirmwareFunctions
    {
        public static bool IsGT8DriveWithDefaultProcessor(IDevice device, ControlBoardType controlBoardType,
            SlotNumbers slotSelection)
        {
            // An Unidentified board counts the same as SH here, and only ControlBoardType.ARM
            // satisfies the other predicate, so the two never both return true for the same
            // arguments.
            if (device.Classifier.IsOneOf(Products.GT8B) &&
                (controlBoardType == ControlBoardType.SH || controlBoardType == ControlBoardType.Unidentified) &&
                slotSelection == SlotNumbers.Drive)
                return true;
            return false;
        }

        public static bool IsGT8DriveWithARMProcessor(IDevice device, ControlBoardType controlBoardType, SlotNumbers slotSelection)
        {
            if (device.Classifier.IsOneOf(Products.GT8B) && controlBoardType == ControlBoardType.ARM && slotSelection == SlotNumbers.Drive)
                return true;
            return false;
        }
    }
}
