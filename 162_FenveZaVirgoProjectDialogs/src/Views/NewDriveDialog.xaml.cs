/*
 * The lists of models, modes and regions always match the context's FirmwareVersionClassifier.
 * They are built once in the constructor and again whenever the context reports that this
 * classifier changed. Each rebuild replaces the three lists, raises their change events, and then
 * adjusts the context's model, mode and region so that none of them points at an item the new
 * lists lack.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using FenveZa.Devices;
using FenveZa.Services.Devices;
using FenveZa.Virgo.Project.Dialogs.Hosting;
using FenveZa.Virgo.Project.Dialogs.Strings;
using FenveZa.Virgo.ProjectActivity.Dialogs.Contexts;
using FenveZa.Virgo.ProjectActivity.Dialogs.Hosting;
using FenveZa.Virgo.ProjectActivity.Drives.Events;

namespace FenveZa.Virgo.Project.Dialogs.Views
{
    /// <summary>
    /// The new offline drive dialog. Offers the supported drive types, and the models, modes and regions of the
    /// chosen drive type; a choice the new type still offers is kept, otherwise the mode takes the first offered,
    /// the region the local default.
    /// </summary>
    [Export(typeof(INewDriveDialog))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class NewDriveDialog : DialogControl, INewDriveDialog, INotifyPropertyChanged
    {
        private readonly IDeviceManager _deviceManager;

        [ImportingConstructor]
        public NewDriveDialog(INewDriveDialogContext dialogContext, IDeviceManager deviceManager)
        {
            _deviceManager = deviceManager;
            DialogContext = dialogContext;
            Title = SR.NewDriveDialog_Title;
            OkLabel = SR.NewDriveDialog_OkLabel;
            OkToolTip = SR.NewDriveDialog_OkToolTip;
            CancelLabel = SR.Dialog_CancelLabel;
            CancelToolTip = SR.Dialog_CancelToolTip;

            // A snapshot taken once; types added to the device manager later are not offered.
            SupportedDrives = deviceManager.SupportedDrives.ToList();
            // Runs before the handler is attached and before InitializeComponent, so the bindings
            // find filled lists and a defaulted mode and region.
            UpdateAvailableSettings();
            dialogContext.ClassifierChanged += OnClassifierChanged;

            InitializeComponent();
            DataContext = this;
            TrackValidity(dialogContext);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public INewDriveDialogContext DialogContext { get; private set; }

        public IEnumerable<IClassifier> SupportedDrives { get; private set; }

        public IEnumerable<IModel> AvailableModels { get; private set; }

        public IEnumerable<IMode> AvailableModes { get; private set; }

        public IEnumerable<IRegion> AvailableRegions { get; private set; }

        private void OnClassifierChanged(object sender, ClassifierChangedEventArgs e)
        {
            // The version is set after the drive type, so the lists follow the version classifier.
            if (e.PropertyName == "FirmwareVersionClassifier")
            {
                // Any other classifier property change leaves the lists and choices as they are.
                UpdateAvailableSettings();
            }
        }

        private void UpdateAvailableSettings()
        {
            var classifier = DialogContext.FirmwareVersionClassifier;
            // With no version classifier all three lists are empty, and the steps below set model,
            // mode and region to null.
            var models = classifier == null ? new List<IModel>() : _deviceManager.GetAvailableModelsForDevice(classifier).ToList();
            var modes = classifier == null ? new List<IMode>() : _deviceManager.GetAvailableModesForDevice(classifier).ToList();
            var regions = classifier == null ? new List<IRegion>() : _deviceManager.GetAvailableRegionsForDevice(classifier).ToList();

            AvailableModels = models;
            AvailableModes = modes;
            AvailableRegions = regions;
            // The properties have plain setters, so the bound lists update only through these
            // events.
            RaisePropertyChanged("AvailableModels");
            RaisePropertyChanged("AvailableModes");
            RaisePropertyChanged("AvailableRegions");

            // The model has no fallback: a model the new version does not offer becomes null.
            DialogContext.Model = models.FirstOrDefault(m => m.Equals(DialogContext.Model));
            // A mode the new version still offers is kept (as the list's own instance); otherwise
            // the first offered mode is taken, or null when none is offered.
            DialogContext.Mode = modes.FirstOrDefault(m => m.Equals(DialogContext.Mode)) ?? modes.FirstOrDefault();
            var region = regions.FirstOrDefault(r => r.Equals(DialogContext.Region));
            // Region order: keep the current one if offered; else the offered region whose Value
            // equals the local default code; else the first offered. With no regions offered it
            // stays null.
            if (region == null && regions.Count > 0)
            {
                long localRegion = _deviceManager.GetLocalDefaultRegionCode(regions);
                region = regions.FirstOrDefault(r => r.Value == localRegion) ?? regions[0];
            }
            DialogContext.Region = region;
        }

        /// <summary>
        /// Raises PropertyChanged only when a listener is attached.
        /// </summary>
        private void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
