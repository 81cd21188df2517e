namespace FenveZa.Connect.Extensions
{
    /// <summary>
    /// Identifiers of the host's own views that extensions open or embed (OpenView, CreateChildView).
    /// </summary>
    public static class CommonViews
    {
        // 112's autotune view.
        public const string Autotune = "Virgo.UI.Views.GT8.Autotune";

        public const string MotorAndEncoder = "view-motor-setup";
    }
}
