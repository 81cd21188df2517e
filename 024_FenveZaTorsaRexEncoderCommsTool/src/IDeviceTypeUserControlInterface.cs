namespace FenveZa.TorsaRex.EncoderCommsTool
{
    /// <summary>
    /// A device type panel of the encoder comms tool (SC EnDat, EnDat, BiSS, Hiperface, SMART-ABS,
    /// EnDat 3): it gives the selected action with its memory area, address and write value, and
    /// keeps its choices in the settings when the tool closes.
    /// </summary>
    public interface IDeviceTypeUserControlInterface
    {
        void GetEncoderActionData(out EncoderCommands EncoderCommand, out int MemoryArea, out int Address, out int WriteData);

        void Close();
    }
}
