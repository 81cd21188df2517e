/*
 * Each flag is a distinct bit, so skipped menus and the other choices combine by OR.
 */
using System;

namespace FenveZa.Services.Devices
{
    [Flags]
    public enum SkipFlags
    {
        None = 0x0000,
        SkipMenu0 = 0x0001,
        SkipMenu15 = 0x0002,
        SkipMenu16 = 0x0004,
        SkipMenu17 = 0x0008,
        SkipMenu24 = 0x0010,
        SkipNonParameter = 0x0020,
        CompareToDefault = 0x0040
    }
}
