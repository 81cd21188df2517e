/*
 * Holds the options the user picks for one card file; the caller reads them after a true dialog
 * result. The target drive, the action radio buttons and the file name come from the controls. The
 * parameter file path is built from the selected drive's parameter file store and the trimmed
 * name. OK closes the dialog only once the chosen action has what it needs.
 */
using System.Collections.Generic;
using System.IO;
using System.Windows;
using FenveZa.ActivityShell.Contracts.UI;
using FenveZa.Connect.Views.MediaCard.Properties;
using FenveZa.Core.Data;
using FenveZa.Devices;
using FenveZa.Services.Files.Filestore;
using FenveZa.Services.MediaCard;

namespace FenveZa.Connect.Views.MediaCard.Dialogs
{
    /// <summary>
    /// Asks what to do with a parameter file on the card: load it into a project drive, save it
    /// into a drive's parameter file store, or create a new drive from it.
    /// </summary>
    public partial class LoadParameterFileDialog : Window
    {
        private IMediaCardFileInfo _file;

        public LoadParameterFileDialog()
        {
            InitializeComponent();
        }

        public IMediaCard MediaCard { get; set; }

        public IMediaCardFileInfo File
        {
            get { return _file; }
            // Also sets the window title and the file name box to the file's name; null clears
            // both.
            set
            {
                _file = value;
                Title = value?.Name;
                FileNameBox.Text = value?.Name;
            }
        }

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

        /// <summary>
        /// An indeterminate (null) IsChecked counts as unchecked, the same as false.
        /// </summary>
        public bool LoadIntoDrive => LoadIntoDriveOption.IsChecked == true;

        public bool UpdateConfiguration => UpdateConfigurationOption.IsChecked == true;

        public bool SaveToParameterFile => SaveToFileOption.IsChecked == true;

        public bool CreateNewDrive => CreateNewDriveOption.IsChecked == true;

        /// <summary>
        /// The selected drive's parameter file store; null when the drive has none.
        /// </summary>
        public IFilestoreService FileStore =>
            (SelectedDrive as CTItem)?.GetChild<IFilestoreServiceProvider>(FileStoreIdentifiers.ParameterFileStore)?.Filestore;

        /// <summary>
        /// Null when no drive is selected, the drive is not a CTItem, or it has no parameter file
        /// store.
        /// </summary>
        public string ParameterFileDirectory => FileStore?.Path;

        public string ParameterFileName => FileNameBox.Text.Trim();

        /// <summary>
        /// With no store the directory part is empty, so the path is just the file name, e.g.
        /// "pump.par".
        /// </summary>
        public string ParameterFilePath => Path.Combine(ParameterFileDirectory ?? string.Empty, ParameterFileName);

        private void OnOk(object sender, RoutedEventArgs e)
        {
            // OK without a selected drive does nothing, with no message, unless a new drive is
            // being created.
            if (!CreateNewDrive && SelectedDrive == null)
            {
                return;
            }

            // The name is checked only for saving to a file: after trimming it must be non-empty
            // and hold no invalid file name character.
            if (SaveToParameterFile && (ParameterFileName.Length == 0 || ParameterFileName.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0))
            {
                MessageDialog.Warning(SR.ParameterFileNameNotValid, SR.MediaCardManagerViewTitle);
                return;
            }

            DialogResult = true;
        }
    }
}
