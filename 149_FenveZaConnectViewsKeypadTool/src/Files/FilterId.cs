using FenveZa.Devices;

namespace FenveZa.Connect.Views.KeypadTool.Files
{
    /// <summary>
    /// The files the tool asks a device to generate, numbered as the device's generated file types.
    /// </summary>
    public enum FilterId
    {
        StringDatabase = GeneratedFileType.StringDatabase
    }
}
