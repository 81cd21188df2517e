/*
 * Holds the login identity used to log in to the safety module: a LidWrapper created by the
 * SafetyComponent plus a username. It is built either from a saved LoginSettingsFile or as blank
 * settings.
 */
namespace FenveZa.Virgo.Views.Options.SafetyViews.Security
{
    using FenveZa.Virgo.Views.Options.SafetyUtilities;
    using FenveZa.Virgo.Views.Options.SafetyUtilities.Structures;
    using FenveZa.Virgo.Views.Options.SafetyUtilities.Wrappers;

    using NLog;

    internal class LoginSettings
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        internal LoginSettings(LidWrapper lidWrapper, string username)
        {
            this.LidWrapper = lidWrapper;
            this.Username = username;
        }

        /// <summary>
        /// A null file yields the same blank settings as GetBlank: block 0, default SecurityIds and
        /// an empty username. Otherwise the file's block ID and its login and module ID bytes are
        /// turned into a LidWrapper.
        /// </summary>
        public LoginSettings(SafetyComponent sc, LoginSettingsFile file)
        {
            if (file != null)
            {
                LidWrapper lidWrapper = sc.CreateLid(
                    file.BlockId,
                    new SecurityId(file.LoginId),
                    new SecurityId(file.ModuleId));

                this.LidWrapper = lidWrapper;
                this.Username = file.Username;
                return;
            }

            this.LidWrapper = sc.CreateLid(0, new SecurityId(), new SecurityId());
            this.Username = string.Empty;
        }

        public static LoginSettings GetBlank(SafetyComponent sc)
        {
            return new LoginSettings(sc.CreateLid(0, new SecurityId(), new SecurityId()), string.Empty);
        }

        public LidWrapper LidWrapper { get; private set; }

        public string Username { get; private set; }
    }
}
