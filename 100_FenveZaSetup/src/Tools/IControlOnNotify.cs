/*
 * Declares callbacks a control receives on initialisation, focus changes and closing, plus close
 * checks that return bools.
 */
namespace FenveZa.Setup.Tools {
    public interface IControlOnNotify {
        void OnControlInitialised();
        void OnControlFocus();
        void OnControlUnfocused();
        void OnControlClosed();
        bool OnCanClose();
        bool OnCloseRequested(bool force = false);
        bool HelpUserToAllowClose();
    }
}
