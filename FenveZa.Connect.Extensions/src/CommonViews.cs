namespace FenveZa.Connect.Extensions
{
    /// <summary>
    /// Identifiers of the host's own views that extensions open or embed (OpenView, CreateChildView).
    /// </summary>
    public static class CommonViews
    {
        public const string Autotune = "view-autotune";

        public const string MotorAndEncoder = "view-motor-setup";
    }
}
