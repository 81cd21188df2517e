using Microsoft.VisualBasic.ApplicationServices;

namespace FenveZa.Launchpad
{
    /// <summary>
    /// Runs the launcher as a single-instance application: a second start brings the running
    /// window to the front instead of opening another one.
    /// </summary>
    internal class SingleInstanceController : WindowsFormsApplicationBase
    {
        public SingleInstanceController()
        {
            IsSingleInstance = true;
        }

        /// <summary>
        /// The main window, created when Run starts the application.
        /// </summary>
        public LaunchpadForm LaunchpadForm
        {
            get { return (LaunchpadForm)MainForm; }
        }

        protected override void OnCreateMainForm()
        {
            MainForm = new LaunchpadForm();
        }
    }
}
