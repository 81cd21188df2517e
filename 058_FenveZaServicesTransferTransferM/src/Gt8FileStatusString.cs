/*
 * Turns a numeric file status into a list of localised warning messages. Statuses outside 100 to
 * 127 give an empty list. Inside that range, each known code whose bits are all present adds its
 * message, and a formatted message is added when other bits are set.
 */
using System;
using System.Collections.Generic;
using FenveZa.Parameters;
using FenveZa.Services.Transfer.TransferManager.Strings;

namespace FenveZa.Services.Transfer.TransferManager
{
    /// <summary>
    /// Converts a parameter file compare status into warning strings.
    /// </summary>
    internal static class GT8FileStatusString
    {
        private const int OptionModuleMismatch = 113;
        private const int DerivativeMismatch = 114;
        private const int RatingMismatch = 116;
        /// <summary>
        /// The three codes combine to 119, so within 100 to 127 only bit value 8 falls outside
        /// them.
        /// </summary>
        private const int KnownWarnings = OptionModuleMismatch | DerivativeMismatch | RatingMismatch;

        internal static List<String> StatusAsString(int status)
        {
            List<String> sarr = new List<string>();
            switch (status)
            {

                // For example, 127 holds all three codes plus bit 8, so it yields four messages,
                // while 100 matches nothing and yields none.
                case >= 100 and <= 127:
                    {
                        if ((status & OptionModuleMismatch) == OptionModuleMismatch) sarr.Add(SR.Gt8WarningOptionModuleMismatch);
                        if ((status & DerivativeMismatch) == DerivativeMismatch) sarr.Add(SR.Gt8WarningDerivativeMismatch);
                        if ((status & RatingMismatch) == RatingMismatch) sarr.Add(SR.Gt8WarningRatingMismatch);

                        // add a string for any unrecognised warning status
                        if ((status & ~KnownWarnings) != 0)
                        {
                            sarr.Add(string.Format(SR.Gt8WarningUnknown, status));
                        }   
                        break;
                    }
            }
            return sarr;
        }
    }
}
