/*
 * Forwards help requests for an object to whoever subscribes to HelpRequested, and logs at debug
 * level when there are no subscribers or when no subscriber marks the request handled.
 */
using System;
using NLog;
using FenveZa.Setup.Services.Properties;

namespace FenveZa.Setup.Services.Help
{
    /// <summary>
    /// Passes help requests on to any registered handler.
    /// </summary>
    /// <seealso cref="FenveZa.Setup.Services.Help.IHelpService" />
    public class HelpService : IHelpService
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        /// <inheritdoc/>
        public void ShowHelpFor( object helpObject )
        {
            if ( HelpRequested != null )
            {
                ShowHelpEventArgs e = new ShowHelpEventArgs( helpObject );

                HelpRequested( this, e );

                // Subscribers report that they dealt with the request by setting Handled on the
                // shared args object, which is read back right after the synchronous raise.
                if ( !e.Handled )
                {
                    Logger.Debug( "No handler for request for help." );
                    return;
                }
            }
            else
            {
                Logger.Debug( SR.NoHelpServiceError );
            }
        }

        /// <inheritdoc/>
        public event EventHandler<ShowHelpEventArgs> HelpRequested;
    }
}
