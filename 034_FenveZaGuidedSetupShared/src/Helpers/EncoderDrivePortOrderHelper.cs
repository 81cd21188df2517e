/*
 * Converts between an encoder port order value and its slot and port numbers, where the value
 * equals slot * 2 + port - 1.
 */
using FenveZa.GuidedSetup.Shared.Constants;

namespace FenveZa.GuidedSetup.Shared.Helpers
{
    public static class EncoderDrivePortOrderHelper
    {
        public static int GetSlotNumber(this EncoderDrivePortOrder encoder)
        {
            // Both branches amount to integer halving, for example 5 gives (5 - 1) / 2 = 2, so
            // slot 2.
            return (int)encoder % 2 == 0
                ? (int)encoder / 2
                : ((int)encoder - 1) / 2;
        }

        public static int GetPortNumber(this EncoderDrivePortOrder encoder)
        {
            // Even values are port 1 and odd values port 2, for example 3 gives port 2.
            return (int)encoder % 2 == 0
                ? 1
                : 2;
        }

        public static EncoderDrivePortOrder GetEncoderDrivePortOrder(int slotNumber, int portNumber)
        {
            // Inverse of the two methods above, for example slot 1, port 2 gives 1 * 2 + 2 - 1 =
            // 3.
            return (EncoderDrivePortOrder)(slotNumber * 2 + portNumber - 1);
        }
    }
}
