namespace FenveZa.UICommon.WPFCustomControls
{
    /// <summary>
    /// Which way a spinner button moves the value.
    /// </summary>
    internal enum SpinDirection
    {
        Increase,
        Decrease
    }
}
