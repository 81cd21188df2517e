/*
 * Maps an EncoderDrivePortOrder value to a slot and port and back, two ports per slot: even values
 * are port 1 and odd values are port 2.
 */
using RENLEZA.Aoi.Constants;

namespace RENLEZA.Aoi.Helpers
{
    public static class EncoderDrivePortOrderHelper
    {
        private const int OrderNumberToRemoveForEvenNumbers = 1;
        private const int SlotNumberToMultiple = 2;
        private const int FarPort = 2;
        private const int CloseRPort = 1;
        private const int PortNumberToRemoveFromPortNumber = 1;

        /// <summary>
        /// Odd 5 gives (5-1)/2 = 2 and even 4 gives 4/2 = 2, so both ports share slot 2.
        /// </summary>
        public static int GetSlotNumber(this EncoderDrivePortOrder encoder) => (int)encoder % 2 != 0
            ? ((int)encoder - OrderNumberToRemoveForEvenNumbers) / SlotNumberToMultiple
            : (int)encoder / SlotNumberToMultiple;

        public static int GetPortNumber(this EncoderDrivePortOrder encoder) => (int)encoder % 2 != 0
            ? FarPort
            : CloseRPort;

        /// <summary>
        /// Inverse of the two getters: slot 2 with port 1 gives 4, and slot 2 with port 2 gives 5.
        /// </summary>
        public static EncoderDrivePortOrder GetEncoderDrivePortOrder(int slotNumber, int portNumber) => (EncoderDrivePortOrder)((slotNumber * SlotNumberToMultiple) + (portNumber - PortNumberToRemoveFromPortNumber));
    }
}
