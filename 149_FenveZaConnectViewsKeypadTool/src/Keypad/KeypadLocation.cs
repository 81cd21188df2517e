namespace FenveZa.Connect.Views.KeypadTool.Keypad
{
    /// <summary>
    /// Where a keypad is fitted: on the drive (the local keypad, also named Drive) or remote from it.
    /// </summary>
    public enum KeypadLocation
    {
        Local,
        Remote,
        Drive = Local
    }
}
