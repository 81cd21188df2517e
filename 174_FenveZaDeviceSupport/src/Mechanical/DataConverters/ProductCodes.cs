namespace FenveZa.DeviceSupport.Mechanical.DataConverters
{
    /// <summary>
    /// Older option modules of the position feedback family (family 100) that the converters tell
    /// apart. They are not products of this suite and their product numbers are not known here, so
    /// the values lie outside every product number the suite uses and no classifier matches them.
    /// </summary>
    internal enum ProductCodes
    {
        Common_Slave_Board = -3,
        Unislave = -2,
        Unislave_LS = -1
    }
}
