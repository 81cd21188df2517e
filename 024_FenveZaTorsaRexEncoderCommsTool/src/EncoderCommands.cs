namespace FenveZa.TorsaRex.EncoderCommsTool
{
    /// <summary>
    /// The actions the tool asks of an encoder: the device type controls pick one from their action
    /// list (None when nothing is selected) and the nameplate buttons give ReadNameplate or
    /// WriteNameplate; the encoder comms classes switch on it.
    /// </summary>
    public enum EncoderCommands
    {
        None,
        Nothing,
        GetPosition,
        GetAdditionalInformation,
        ReadData,
        WriteData,
        ReadMemoryArea,
        ClearMemoryArea,
        CreateDataField,
        DeleteDataField,
        ReadSerialNumber,
        GetUserCustomFIDData,
        GetEncoderErrorStatus,
        ReadNameplate,
        WriteNameplate
    }
}
