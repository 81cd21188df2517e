/*
 * Lets the user edit the communication timeout extension. The constructor seeds Timeout from the
 * registered connection manager, or from the saved user setting (default 0) when there is none.
 * SaveTimeout sends an in-range value to both the manager and the setting. OnOk only closes the
 * window with a true result, so saving is left to whoever calls SaveTimeout.
 */
using System.Windows;
using FenveZa.ActivityShell.Application.Settings;
using FenveZa.Core;
using FenveZa.Connection;
using QuaneniaSoftware.Windows.Controls.Ribbon;

namespace FenveZa.Virgo.Project.Drives.Dialogs
{
    public partial class EditTimeoutsDialog : RibbonWindow
    {
        private readonly ISettings _settings;
        private readonly IConnectionManager _cm;
        private const string SettingKey = "Comms.TimeoutExtension";
        public int Timeout { get; set; }

        public EditTimeoutsDialog()
        {
            this.InitializeComponent();
            _settings = IoC.GetInstance<ISettings>("UserSettings");
            _cm = IoC.TryGetInstance<IConnectionManager>();
            // The live connection manager value takes precedence, and the stored setting is read
            // only when no manager is registered.
            Timeout = _cm != null ? _cm.TimeoutExtension : _settings.ReadInt(SettingKey, 0);
            // Timeout raises no change notification, so the bindings must first read it once it holds its value.
            this.DataContext = this;
        }

        public void SaveTimeout()
        {
            // Values outside 0 to 10000 are dropped silently, e.g. 12000 or -1 leaves both the
            // manager and the stored setting unchanged.
            if(Timeout >= 0 && Timeout <= 10000)
            {
                if(_cm != null)
                {
                    _cm.TimeoutExtension = Timeout;
                }
                // The setting is written even without a connection manager, so the constructor
                // reads it back next time.
                _settings.Write(SettingKey, Timeout);
            }
        }

        private void OnOk(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            return;
        }
    }
}
