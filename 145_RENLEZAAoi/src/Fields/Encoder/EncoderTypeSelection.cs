namespace RENLEZA.Aoi.Fields.Encoder
{
    /// <summary>
    /// Encoder type selections that report a comms pitch, by the encoder type values they share.
    /// </summary>
    public enum EncoderTypeSelection
    {
        BissA = EncoderType.BiSs,
        BissB = EncoderType.BiSSAlt,
        Endat21 = EncoderType.EnDat
    }
}
