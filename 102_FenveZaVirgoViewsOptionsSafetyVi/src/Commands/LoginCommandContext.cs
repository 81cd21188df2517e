namespace FenveZa.Virgo.Views.Options.SafetyViews.Commands
{
    using FenveZa.ActivityShell.Commands;

    /// <summary>
    /// Custom context for a login command thats information will be available to all safety commands
    /// </summary>
    internal class LoginCommandContext : CommandContext
    {
        /// <summary>
        /// The project-only flag defaults to false, so the ordinary login is assumed unless asked
        /// otherwise.
        /// </summary>
        public LoginCommandContext(object sender, object parameter, bool projectOnlyLogin = false)
            : base(sender, parameter)
        {
            this.LoginProjectOnly = projectOnlyLogin;
        }

        public bool LoginProjectOnly { get; set; }
    }
}
