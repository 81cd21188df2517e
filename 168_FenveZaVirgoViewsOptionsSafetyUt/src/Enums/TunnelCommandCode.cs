namespace FenveZa.Virgo.Views.Options.SafetyUtilities.Enums
{
    /// <summary>
    /// Specifies the tunnel command codes.
    /// </summary>
    public enum TunnelCommandCode
    {
        /// <summary>
        /// Specifies a NULL command.
        /// </summary>
        Null = 0,

        /// <summary>
        /// Specifies a command to verify the identity of a module.
        /// </summary>
        VerifyIdentity = 1,

        /// <summary>
        /// Specifies a command to login a module.
        /// </summary>
        Login = 2,

        /// <summary>
        /// Specifies a command to logout a module.
        /// </summary>
        Logout = 3,

        /// <summary>
        /// Specifies a command to force a module from IDLE to OPERATION.
        /// </summary>
        IdleToOperation = 4,

        /// <summary>
        /// Specifies a command to change the login on a module.
        /// </summary>
        ChangeLogin = 5,

        /// <summary>
        /// Specifies a command used during Wasabi testing (dial codes).
        /// </summary>
        Testing = 6,

        /// <summary>
        /// Specifies a command to retrieve the configuration checksum from a module.
        /// </summary>
        GetConfigurationChecksum = 7,
    }
}
