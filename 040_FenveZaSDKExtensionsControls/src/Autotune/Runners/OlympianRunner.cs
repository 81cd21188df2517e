/*
 * Defines an autotune runner for the Olympian range that adds no members of its own, so all its
 * behaviour comes from AutotuneRunner.
 */
using FenveZa.Connect.Extensions;
using FenveZa.SDK.Extensions.Controls.Autotune.Configuration;

namespace FenveZa.SDK.Extensions.Controls.Autotune.Runners
{
    /// ---------------------------------------------------------------
    /// <summary>
    ///   Autotune Runner the Olympian range. </summary>
    ///   
    /// <seealso cref="AutotuneRunner" />
    /// ---------------------------------------------------------------
    public class OlympianRunner : AutotuneRunner
    {
        #region ** constructor **

        /// <summary>
        /// Passes the host and configuration unchanged to the AutotuneRunner constructor.
        /// </summary>
        public OlympianRunner(IConnectViewHost3 connectViewHost3, IConfiguration configuration)
            : base(connectViewHost3, configuration)
        {
            // The body does no work beyond the base constructor.
            return;
        }

        #endregion

    }

}
