using System.Windows;
using FenveZa.ActivityShell.Contracts.UI;
using FenveZa.Connection;
using FenveZa.Devices;
using FenveZa.Services.TransferManager.UI.Strings;

namespace FenveZa.Services.TransferManager.UI.Dialogs
{
    /// <summary>
    /// Asks before the user program file is deleted from the device over its connection, and deletes it on Delete; its
    /// result is true once the file is gone.
    /// </summary>
    public partial class DeleteUserProgPrompt : Window
    {
        private readonly IConnection _connection;
        private readonly string _filename;

        /// <param name="connection">The device's connection.</param>
        /// <param name="filename">The program file on the device.</param>
        /// <param name="isMci">True for an MCi option module's program.</param>
        /// <param name="device">The MCi option module, named in the question (null for a drive).</param>
        public DeleteUserProgPrompt(IConnection connection, string filename, bool isMci, IDevice device)
        {
            InitializeComponent();
            Owner = Application.Current?.MainWindow;
            _connection = connection;
            _filename = filename;
            promptText.Text = isMci && device != null ? SR.DeleteUserProgramPrompt + " (" + device.DisplayName + ")" : SR.DeleteUserProgramPrompt;
        }

        private void OnDelete(object sender, RoutedEventArgs e)
        {
            if (_connection.FileOperations.DeleteFile(_filename))
            {
                DialogResult = true;
                return;
            }

            MessageDialog.Error(SR.DeleteUserProgramFailed, SR.DeleteUserProgramCommandText);
        }
    }
}
