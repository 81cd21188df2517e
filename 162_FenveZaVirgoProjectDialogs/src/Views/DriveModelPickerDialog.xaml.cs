/*
 * Models stays null until Initialise is called with the drive. Initialise fills Models with the
 * models the device manager offers for the drive's classifier, raises the change, and sets the
 * context's Model so the grid starts on the drive's model. Sorting on the Current and Power
 * columns is taken over by OnSorting and done through a custom comparer; other columns keep the
 * grid's own sorting.
 */
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;
using FenveZa.Devices;
using FenveZa.Services.Devices;
using FenveZa.Virgo.Project.Dialogs.Converters;
using FenveZa.Virgo.Project.Dialogs.Hosting;
using FenveZa.Virgo.Project.Dialogs.Strings;
using FenveZa.Virgo.Project.Dialogs.Tools;
using FenveZa.Virgo.ProjectActivity.Dialogs.Contexts;
using FenveZa.Virgo.ProjectActivity.Dialogs.Hosting;

namespace FenveZa.Virgo.Project.Dialogs.Views
{
    /// <summary>
    /// Lists the models the drive's type offers, starting on the drive's own model. The rated current and power
    /// columns sort by their numbers, not their text.
    /// </summary>
    [Export(typeof(IDriveModelPickerDialog))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class DriveModelPickerDialog : DialogControl, IDriveModelPickerDialog, INotifyPropertyChanged
    {
        /// <summary>
        /// Shared by every instance; it only produces the text a model is sorted by, with the
        /// column's sort member path as the converter parameter.
        /// </summary>
        private static readonly DriveRatedCurrentToValueConverter RatedValueConverter = new DriveRatedCurrentToValueConverter();
        private readonly IDeviceManager _deviceManager;

        [ImportingConstructor]
        public DriveModelPickerDialog(IDriveModelPickerDialogContext dialogContext, IDeviceManager deviceManager)
        {
            _deviceManager = deviceManager;
            DialogContext = dialogContext;
            Title = SR.DriveModelPickerDialog_Title;
            OkLabel = SR.Dialog_OkLabel;
            OkToolTip = SR.DriveModelPickerDialog_OkToolTip;
            CancelLabel = SR.Dialog_CancelLabel;
            CancelToolTip = SR.Dialog_CancelToolTip;

            InitializeComponent();
            // The view binds to this control's Models and DialogContext, not to the context
            // directly.
            DataContext = this;
            TrackValidity(dialogContext);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public IDriveModelPickerDialogContext DialogContext { get; private set; }

        public ListCollectionView Models { get; private set; }

        /// <summary>
        /// Call before the dialog is shown; a null drive fails on the classifier access.
        /// </summary>
        public void Initialise(IDevice drive)
        {
            var models = _deviceManager.GetAvailableModelsForDevice(drive.Classifier).ToList();
            Models = new ListCollectionView(models);
            // Models has a plain private setter, so the grid sees the new list only through this
            // event.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Models"));
            // The list's own instance of the drive's model, so the grid shows it selected.
            DialogContext.Model = models.FirstOrDefault(m => m.Equals(drive.Model)) ?? drive.Model;
        }

        /// <summary>
        /// Returns early, leaving the default sort, before Initialise or for any column other than
        /// Current and Power.
        /// </summary>
        private void OnSorting(object sender, DataGridSortingEventArgs e)
        {
            string valueName = e.Column.SortMemberPath;
            if (Models == null || (valueName != "Current" && valueName != "Power"))
            {
                return;
            }

            e.Handled = true;
            // Toggles the column's own direction: Ascending becomes Descending, while Descending
            // or no direction becomes Ascending, so the first click sorts ascending.
            var direction = e.Column.SortDirection == ListSortDirection.Ascending
                                ? ListSortDirection.Descending
                                : ListSortDirection.Ascending;
            e.Column.SortDirection = direction;
            // Setting CustomSort on a ListCollectionView replaces its SortDescriptions. Each
            // model's sort key is the converter's text for that column, formatted with the
            // invariant culture.
            Models.CustomSort = new ModelPropertyAsDoubleComparer(direction,
                m => (string)RatedValueConverter.Convert(m, typeof(string), valueName, CultureInfo.InvariantCulture));
        }
    }
}
