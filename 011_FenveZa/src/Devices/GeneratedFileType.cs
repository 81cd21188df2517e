namespace FenveZa.Devices
{
    /// <summary>
    /// Files a device can generate from its database (IDevice.GenerateFile): the keypad's string database.
    /// </summary>
    public enum GeneratedFileType
    {
        StringDatabase
    }
}
