using FenveZa.ActivityShell.Commands;

namespace FenveZa.Virgo.Views.Options.SafetyViews.Commands
{
    /// <summary>
    /// Provides the LoginCommand context.
    /// </summary>
    internal class LoginCommandContext : CommandContext
    {
        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="LoginCommandContext"/> class.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="parameter">The parameters.</param>
        /// <param name="projectOnlyLogin">Indicates whether the login is for the project only.</param>
        public LoginCommandContext(object sender, object parameter, bool projectOnlyLogin = false)
            : base(sender, parameter)
        {
            // Defaults to false, so a context built without the flag is treated as a login beyond
            // the project alone.
            this.LoginProjectOnly = projectOnlyLogin;
        }

        #endregion Public Constructors

        #region Public Properties

        /// <summary>
        /// Gets or sets a value indicating whether [login project only].
        /// </summary>
        /// <value><c>true</c> if [login project only]; otherwise, <c>false</c>.</value>
        public bool LoginProjectOnly { get; set; }

        #endregion Public Properties
    }
}
