namespace FenveZa.TorsaRex.EncoderCommsTool
{
    /// <summary>
    /// The encoder types the tool talks to, numbered as the tool's device type list and comms arrays are
    /// ordered; the negative values are the answers no comms class serves (the nameplate treats those below
    /// -1 as not supporting it).
    /// </summary>
    public enum DeviceTypes
    {
        EnDat21 = -3,
        NotValid = -2,
        None_CommsError = -1,
        SCEnDat = 0,
        EnDat = 1,
        BiSS = 2,
        SCHiperface = 3,
        SmartABSSankyo = 4,
        EnDat3 = 5
    }
}
