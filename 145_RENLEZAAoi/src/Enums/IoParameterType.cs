/*
 * Bit-flag kinds of IO parameter; AllInput is 1|4=5 and AllOutput is 2|8=10.
 */
using System;

namespace RENLEZA.Aoi.Enums
{
    [Flags]
    public enum IoParameterType
    {
        None = 0,
        Input = 1,
        Output = 2,
        IoInput = 4,
        IoOutput = 8,
        AllInput = Input | IoInput,
        AllOutput = Output | IoOutput
    }
}
