/*
 * Declares showing help for an object, with an event for help requests.
 */
namespace FenveZa.Setup.Services.Help {

    using System;

    public interface IHelpService {
        void ShowHelpFor(object obj);
        event EventHandler<ShowHelpEventArgs> HelpRequested;
    }
}
