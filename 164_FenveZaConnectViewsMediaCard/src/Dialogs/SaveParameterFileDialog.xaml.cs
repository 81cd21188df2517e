/*
 * Collects where the written parameters come from, the card file number and the kind of file; the
 * caller reads them after a true dialog result. OK checks the source, then the number, then asks
 * before overwriting an existing card file. Only after all three checks pass are FileNumber and
 * the dialog result set.
 */
using System.Collections.Generic;
using System.Windows;
using FenveZa.ActivityShell.Contracts.UI;
using FenveZa.Connect.Views.MediaCard.Properties;
using FenveZa.Devices;
using FenveZa.Services.MediaCard;
using Microsoft.Win32;

namespace FenveZa.Connect.Views.MediaCard.Dialogs
{
    /// <summary>
    /// Asks where the parameters written to the card come from (a project drive or a parameter
    /// file), the card file number and the kind of file.
    /// </summary>
    public partial class SaveParameterFileDialog : Window
    {
        public SaveParameterFileDialog()
        {
            InitializeComponent();
            BrowseButton.Content = SR.BrowseItem;
        }

        public IMediaCard MediaCard { get; set; }

        public IEnumerable<IDrive> ProjectDrives
        {
            get { return Drives.ItemsSource as IEnumerable<IDrive>; }
            set { Drives.ItemsSource = value; }
        }

        public IDrive SelectedDrive
        {
            get { return Drives.SelectedItem as IDrive; }
            set { Drives.SelectedItem = value; }
        }

        public bool UseCurrentDrive => CurrentDriveOption.IsChecked == true;

        public bool UseParameterFile => ParameterFileOption.IsChecked == true;

        public string ParameterFile => ParameterFileBox.Text;

        public int FileNumber { get; private set; }

        public GeneratedFileTypes GenerateFileType => (GeneratedFileTypes)FileTypes.SelectedItem;

        private void OnBrowse(object sender, RoutedEventArgs e)
        {
            var dlg = new OpenFileDialog();
            // Owned by this window; picking a file also selects the parameter file option.
            if (dlg.ShowDialog(this) == true)
            {
                ParameterFileBox.Text = dlg.FileName;
                ParameterFileOption.IsChecked = true;
            }
        }

        private void OnOk(object sender, RoutedEventArgs e)
        {
            // The source must be complete: a selected drive for the current drive option, or an
            // existing file for the parameter file option.
            if ((UseCurrentDrive && SelectedDrive == null) || (UseParameterFile && !System.IO.File.Exists(ParameterFile)))
            {
                MessageDialog.Warning(SR.NoFileSelected, SR.MediaCardManagerViewTitle);
                return;
            }

            // The number must parse as a positive integer: "3" passes, while "0", "-1" or "abc"
            // raise the warning.
            if (!int.TryParse(FileNumberBox.Text, out var number) || number <= 0)
            {
                MessageDialog.Warning(SR.ParameterFileNameNotValid, SR.MediaCardManagerViewTitle);
                return;
            }

            // A file already on the card with this number is overwritten only on a Yes.
            if (MediaCard != null && MediaCard.FileExists(number)
                && MessageDialog.YesNo(string.Format(SR.OverwriteParFileConfirmation, number), SR.MediaCardManagerViewTitle, MessageBoxResult.No) != MessageBoxResult.Yes)
            {
                return;
            }

            // Set only on success, so FileNumber stays 0 when the dialog is cancelled.
            FileNumber = number;
            DialogResult = true;
        }
    }
}
