/*
 * Bit flags for message box requests; combine values with bitwise OR, where None means no flags.
 */
using System;

namespace FenveZa.ActivityShell.Application.Services.Messages
{
    [Flags]
        public enum MessageBoxFlags : int
        {
            None = 0x0,
            ExpandDetails = 0x1,
            DontLogToMessageService = 0x2,
            AlwaysLogToMessageService = 0x4,
        }
}
