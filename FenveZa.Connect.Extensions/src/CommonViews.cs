namespace FenveZa.Connect.Extensions
{
    /// <summary>
    /// Identifiers of the host's own views that extensions open or embed (OpenView, CreateChildView).
    /// </summary>
    public static class CommonViews
    {
        // 112's autotune view.
        public const string Autotune = "Virgo.UI.Views.GT8.Autotune";

        // 071's motor and feedback setup view (its motor part is 072's motor setup, which reads the motor page's arguments).
        public const string MotorAndEncoder = "HELIUM_FenveZa.MotorAndFeedbackSetup.Views.MotorAndFeedbackSetupView";
    }
}
