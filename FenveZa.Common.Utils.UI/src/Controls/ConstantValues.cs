namespace FenveZa.Common.Utils.UI.Controls
{
    /// <summary>
    /// Shared layout values for dialogs (XAML x:Static targets).
    /// </summary>
    public static class ConstantValues
    {
        /// <summary>
        /// The widest a dialog sizes itself to its content.
        /// </summary>
        public const double DialogMaxWidth = 640;
    }
}
