namespace FenveZa.Virgo.UI.Views.GT8.Autotune.RunPage.Options
{
    /// <summary>
    /// Available values of control word parameter
    /// </summary>
    internal enum ControlWord
    {
        /// <summary>
        /// None also drives control word enable to false in UpdateControlWord.
        /// </summary>
        None = 0,
        DisabledReverse = 200,
        EnabledReverse = 201,
        DisabledForward = 194,
        EnabledForward = 195
    }
}
